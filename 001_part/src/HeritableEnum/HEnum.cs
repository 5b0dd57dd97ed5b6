namespace HeritableEnum
{
    /// <summary>
    /// An enum value that subclasses can add to: a name and the type (group) it belongs to.
    /// </summary>
    public class HEnum
    {
        protected string mName;
        protected string mType;

        protected HEnum(string name, string type)
        {
            mName = name;
            mType = type;
        }

        public string getType()
        {
            return mType;
        }

        public override string ToString()
        {
            return mName;
        }
    }
}

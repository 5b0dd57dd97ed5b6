using System.Collections.Generic;

namespace HeritableEnum
{
    /// <summary>
    /// An enum value that subclasses can add to: a name and the type (group) it belongs to.
    /// Values compare by name, also with a plain string.
    /// </summary>
    public class HEnum
    {
        protected static Dictionary<string, HEnum> mValues = new Dictionary<string, HEnum>();
        protected string mName;
        protected string mType;

        protected HEnum(string name, string type)
        {
            mName = name;
            mType = type;
            if (!mValues.ContainsKey(name))
            {
                mValues[name] = this;
            }
        }

        /// <summary>
        /// The value of that name, or null.
        /// </summary>
        protected static HEnum find(string name)
        {
            HEnum value;
            return name != null && mValues.TryGetValue(name, out value) ? value : null;
        }

        public string getType()
        {
            return mType;
        }

        public override string ToString()
        {
            return mName;
        }

        public static bool operator ==(HEnum a, HEnum b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : !ReferenceEquals(b, null) && a.mName == b.mName;
        }

        public static bool operator !=(HEnum a, HEnum b)
        {
            return !(a == b);
        }

        public static bool operator ==(HEnum a, string b)
        {
            return ReferenceEquals(a, null) ? b == null : a.mName == b;
        }

        public static bool operator !=(HEnum a, string b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is HEnum && this == (HEnum)obj;
        }

        public override int GetHashCode()
        {
            return mName.GetHashCode();
        }
    }
}

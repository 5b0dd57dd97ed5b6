// Stand-in for the SharpConfig library (not served by NuGet): a configuration of named sections
// holding named settings, each kept as text; typed views (IntValue, StringValue, StringValueArray
// joined with ArrayElementSeparator) and a binary file format of its own.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SharpConfig
{
    public class Configuration
    {
        const string Magic = "SCFG1";
        readonly List<Section> m_Sections = new List<Section>();

        /// <summary>Separates the elements of an array value.</summary>
        public static char ArrayElementSeparator = ',';

        public bool Contains(string sectionName) { return m_Sections.Any(s => s.Name == sectionName); }

        /// <summary>The named section, added when it is not there yet.</summary>
        public Section this[string name]
        {
            get
            {
                Section s = m_Sections.FirstOrDefault(x => x.Name == name);
                if (s == null) { s = new Section(name); m_Sections.Add(s); }
                return s;
            }
        }

        public void SaveToBinaryFile(string filename)
        {
            using (var w = new BinaryWriter(File.Create(filename)))
            {
                w.Write(Magic);
                w.Write(m_Sections.Count);
                foreach (Section s in m_Sections)
                {
                    w.Write(s.Name);
                    w.Write(s.m_Settings.Count);
                    foreach (Setting st in s.m_Settings) { w.Write(st.Name); w.Write(st.RawValue); }
                }
            }
        }

        public static Configuration LoadFromBinaryFile(string filename)
        {
            using (var r = new BinaryReader(File.OpenRead(filename)))
            {
                if (r.ReadString() != Magic) throw new InvalidDataException("not a configuration file: " + filename);
                var cfg = new Configuration();
                for (int i = r.ReadInt32(); i > 0; i--)
                {
                    Section s = cfg[r.ReadString()];
                    for (int j = r.ReadInt32(); j > 0; j--) s[r.ReadString()].RawValue = r.ReadString();
                }
                return cfg;
            }
        }
    }

    public class Section
    {
        internal readonly List<Setting> m_Settings = new List<Setting>();
        public string Name { get; }
        public Section(string name) { Name = name; }
        public bool Contains(string settingName) { return m_Settings.Any(s => s.Name == settingName); }

        /// <summary>The named setting, added (empty) when it is not there yet.</summary>
        public Setting this[string name]
        {
            get
            {
                Setting s = m_Settings.FirstOrDefault(x => x.Name == name);
                if (s == null) { s = new Setting(name); m_Settings.Add(s); }
                return s;
            }
        }
    }

    public class Setting
    {
        public string Name { get; }
        public string RawValue { get; set; } = "";
        public Setting(string name) { Name = name; }

        public string StringValue { get { return RawValue; } set { RawValue = value ?? ""; } }
        public int IntValue
        {
            get { return int.Parse(RawValue, CultureInfo.InvariantCulture); }
            set { RawValue = value.ToString(CultureInfo.InvariantCulture); }
        }
        public string[] StringValueArray
        {
            get
            {
                string inner = RawValue.Trim();
                if (inner.StartsWith("{") && inner.EndsWith("}")) inner = inner.Substring(1, inner.Length - 2);
                return inner.Length == 0 ? new string[0] : inner.Split(Configuration.ArrayElementSeparator);
            }
            set { RawValue = "{" + string.Join(Configuration.ArrayElementSeparator.ToString(), value ?? new string[0]) + "}"; }
        }
    }
}

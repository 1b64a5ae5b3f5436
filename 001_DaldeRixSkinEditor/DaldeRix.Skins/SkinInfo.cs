using System;
using System.Drawing;

namespace DaldeRix.Skins
{
    /// <summary>
    /// The target screen of an OSD skin. GUI skins use Undefined.
    /// </summary>
    public class SkinDefinition
    {
        public static readonly SkinDefinition Undefined = new SkinDefinition("Undefined", Size.Empty);
        public static readonly SkinDefinition Default = new SkinDefinition("Default", new Size(720, 576));
        public static readonly SkinDefinition Wide = new SkinDefinition("Wide", new Size(1024, 576));
        public static readonly SkinDefinition[] All = new SkinDefinition[] { Undefined, Default, Wide };

        private string m_Name;
        private Size m_ScreenSize;

        private SkinDefinition(string name, Size screenSize)
        {
            m_Name = name;
            m_ScreenSize = screenSize;
        }

        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// The screen an OSD window is drawn on; empty for Undefined.
        /// </summary>
        public Size ScreenSize
        {
            get { return m_ScreenSize; }
        }

        /// <summary>
        /// Unknown or null names give Undefined.
        /// </summary>
        public static SkinDefinition GetByName(string name)
        {
            foreach (SkinDefinition definition in All)
            {
                if (string.Compare(definition.Name, name, true) == 0)
                    return definition;
            }
            return Undefined;
        }

        public override string ToString()
        {
            return m_Name;
        }
    }

    /// <summary>
    /// The header of a skin file.
    /// </summary>
    public class SkinInfo
    {
        private string m_Mode = "GUI";
        private string m_Definition = "Undefined";
        private string m_Name = "";
        private string m_Author = "";
        private string m_Description = "";
        private string m_ApplicationVersion = "";
        private string m_InterfaceVersion = "";
        private int m_MajorVersion;
        private int m_MinorVersion;
        private Bitmap m_ScreenShot;

        public string Mode { get { return m_Mode; } set { m_Mode = value; } }
        public string Definition { get { return m_Definition; } set { m_Definition = value; } }
        public string Name { get { return m_Name; } set { m_Name = value; } }
        public string Author { get { return m_Author; } set { m_Author = value; } }
        public string Description { get { return m_Description; } set { m_Description = value; } }
        public string ApplicationVersion { get { return m_ApplicationVersion; } set { m_ApplicationVersion = value; } }
        public string InterfaceVersion { get { return m_InterfaceVersion; } set { m_InterfaceVersion = value; } }
        public int MajorVersion { get { return m_MajorVersion; } set { m_MajorVersion = value; } }
        public int MinorVersion { get { return m_MinorVersion; } set { m_MinorVersion = value; } }
        public Bitmap ScreenShot { get { return m_ScreenShot; } set { m_ScreenShot = value; } }

        public SkinInfo Clone()
        {
            return (SkinInfo)MemberwiseClone();
        }
    }
}

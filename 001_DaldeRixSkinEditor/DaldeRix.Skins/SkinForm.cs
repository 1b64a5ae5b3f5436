using System;
using System.Reflection;
using System.Windows.Forms;

namespace DaldeRix.Skins
{
    /// <summary>
    /// Base class of every skinnable window of an application.
    /// </summary>
    public class SkinForm : Form
    {
        private bool m_EditMode;

        public SkinForm()
        {
        }

        /// <summary>
        /// True when the form was made by the skin editor to be edited, not to run.
        /// </summary>
        public bool EditMode
        {
            get { return m_EditMode; }
        }

        /// <summary>
        /// The application's other skinnable windows (dialogs, OSD windows); none by default.
        /// </summary>
        public virtual SkinForm[] GetOtherForms()
        {
            return new SkinForm[0];
        }

        /// <summary>
        /// Creates the form in its default, unskinned look. Any failure comes back as SkinFormCreatingException.
        /// </summary>
        public static SkinForm CreateDefaulteSkinForm(Type type, bool editMode)
        {
            if (type == null || !typeof(SkinForm).IsAssignableFrom(type))
                throw new SkinFormCreatingException("'" + type + "' is not a SkinForm.", null);
            try
            {
                SkinForm form = (SkinForm)Activator.CreateInstance(type);
                form.m_EditMode = editMode;
                return form;
            }
            catch (TargetInvocationException ex)
            {
                throw new SkinFormCreatingException("Creating '" + type.FullName + "' failed.", ex.InnerException);
            }
            catch (Exception ex)
            {
                throw new SkinFormCreatingException("Creating '" + type.FullName + "' failed.", ex);
            }
        }
    }

    /// <summary>
    /// An on-screen-display window, drawn over the video.
    /// </summary>
    public class OSDForm : SkinForm
    {
        public OSDForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
        }
    }

    /// <summary>
    /// Names the main SkinForm of a skinnable application.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class AssemblyMainSkinFormAttribute : Attribute
    {
        private Type m_SkinFormType;

        public AssemblyMainSkinFormAttribute(Type skinFormType)
        {
            if (skinFormType == null || !typeof(SkinForm).IsAssignableFrom(skinFormType))
                throw new AssemblyMainSkinFormException("The main form '" + skinFormType + "' is not a SkinForm.");
            m_SkinFormType = skinFormType;
        }

        public Type SkinFormType
        {
            get { return m_SkinFormType; }
        }
    }

    /// <summary>
    /// The version of the skin interface an application offers for one mode ("GUI" or "OSD").
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class SkinVersionAttribute : Attribute
    {
        private string m_Mode;
        private SkinVersion m_Version;

        public SkinVersionAttribute(string mode, int majorVersion, int minorVersion)
        {
            m_Mode = mode;
            m_Version = new SkinVersion(majorVersion, minorVersion);
        }

        public string Mode
        {
            get { return m_Mode; }
        }

        public SkinVersion Version
        {
            get { return m_Version; }
        }

        /// <summary>
        /// The version the assembly declares for the mode; 0.0 when it declares none.
        /// </summary>
        public static SkinVersion GetVersion(Assembly asm, string mode)
        {
            foreach (SkinVersionAttribute attribute in asm.GetCustomAttributes(typeof(SkinVersionAttribute), false))
            {
                if (string.Compare(attribute.Mode, mode, true) == 0)
                    return attribute.Version;
            }
            return new SkinVersion(0, 0);
        }
    }

    public class SkinVersion
    {
        private int m_MajorVersion;
        private int m_MinorVersion;

        public SkinVersion(int majorVersion, int minorVersion)
        {
            m_MajorVersion = majorVersion;
            m_MinorVersion = minorVersion;
        }

        public int MajorVersion
        {
            get { return m_MajorVersion; }
        }

        public int MinorVersion
        {
            get { return m_MinorVersion; }
        }
    }

    public class AssemblyMainSkinFormException : Exception
    {
        public AssemblyMainSkinFormException(string message) : base(message)
        {
        }
    }

    public class SkinApplicationException : Exception
    {
        public SkinApplicationException(string message) : base(message)
        {
        }

        public SkinApplicationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class SkinFormCreatingException : Exception
    {
        public SkinFormCreatingException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

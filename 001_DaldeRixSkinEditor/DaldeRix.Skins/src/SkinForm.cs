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
        private bool _editMode;

        public SkinForm()
        {
        }

        /// <summary>
        /// True when the form was made by the skin editor to be edited, not to run.
        /// </summary>
        public bool EditMode
        {
            get { return _editMode; }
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
                form._editMode = editMode;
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
        private Type _skinFormType;

        public AssemblyMainSkinFormAttribute(Type skinFormType)
        {
            if (skinFormType == null || !typeof(SkinForm).IsAssignableFrom(skinFormType))
                throw new AssemblyMainSkinFormException("The main form '" + skinFormType + "' is not a SkinForm.");
            _skinFormType = skinFormType;
        }

        public Type SkinFormType
        {
            get { return _skinFormType; }
        }
    }

    /// <summary>
    /// The version of the skin interface an application offers for one mode ("GUI" or "OSD").
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class SkinVersionAttribute : Attribute
    {
        private string _mode;
        private SkinVersion _version;

        public SkinVersionAttribute(string mode, int majorVersion, int minorVersion)
        {
            _mode = mode;
            _version = new SkinVersion(majorVersion, minorVersion);
        }

        public string Mode
        {
            get { return _mode; }
        }

        public SkinVersion Version
        {
            get { return _version; }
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
        private int _majorVersion;
        private int _minorVersion;

        public SkinVersion(int majorVersion, int minorVersion)
        {
            _majorVersion = majorVersion;
            _minorVersion = minorVersion;
        }

        public int MajorVersion
        {
            get { return _majorVersion; }
        }

        public int MinorVersion
        {
            get { return _minorVersion; }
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

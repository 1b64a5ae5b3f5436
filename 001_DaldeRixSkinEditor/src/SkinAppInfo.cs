/*
 * Loads a skin application assembly from a file and creates its main skin form, which the assembly
 * names through AssemblyMainSkinFormAttribute. Create first loads the assembly along with any DLLs
 * in its folder whose names match its references. It then reads the attribute, builds the main
 * form and hands it to the private constructor. The constructor collects the main form plus the
 * forms returned by GetOtherForms, and GetForms splits that list into OSD and non-OSD forms. The
 * caught load, attribute and creation exceptions are rethrown as SkinApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using DaldeRix.Skins;

namespace DaldeRix.SkinEditor
{
    public class SkinAppInfo
    {
        private Assembly _assembly;
        private List<SkinForm> _allForms;
        private string _filename;
        private SkinForm _mainForm;
        private Type _mainFormType;

        private SkinAppInfo(string filename, Assembly asm, SkinForm mainForm)
        {
            _filename = filename;
            _assembly = asm;
            _mainForm = mainForm;
            _mainFormType = mainForm.GetType();
            _allForms = new List<SkinForm>();
            _allForms.Add(_mainForm);
            _allForms.AddRange(_mainForm.GetOtherForms());
            // Reading Handle after CreateControl makes each form's window handle exist before any
            // caller uses the form; the handle value itself is discarded.
            foreach (SkinForm form in _allForms)
            {
                form.CreateControl();
                IntPtr handle = form.Handle;
            }
        }

        public Assembly Assembly
        {
            get { return _assembly; }
        }

        /// <summary>
        /// Returns a new array, so callers cannot change the internal list.
        /// </summary>
        public SkinForm[] AllForms
        {
            get { return _allForms.ToArray(); }
        }

        public string FileName
        {
            get { return _filename; }
        }

        public SkinForm MainForm
        {
            get { return _mainForm; }
        }

        public Type MainFormType
        {
            get { return _mainFormType; }
        }

        public static SkinAppInfo Create(string filename)
        {
            Assembly asm;
            try
            {
                asm = LoadAssemblis(filename);
            }
            catch (BadImageFormatException ex)
            {
                throw new SkinApplicationException(ex.Message, ex);
            }
            // When no assembly was loaded, Create returns null instead of throwing.
            if (asm != null)
            {
                object[] attributes = null;
                try
                {
                    attributes = asm.GetCustomAttributes(typeof(AssemblyMainSkinFormAttribute), true);
                }
                catch (AssemblyMainSkinFormException ex)
                {
                    throw new SkinApplicationException(ex.Message);
                }

                if (attributes == null || attributes.Length <= 0)
                    throw new SkinApplicationException("The application dose not have the main SkinForm (the assembly dose not have 'AssemblyMainSkinFormAttribute'.");

                // Only the first attribute found is used, even if the assembly carries several.
                Type mainFormType = ((AssemblyMainSkinFormAttribute)attributes[0]).SkinFormType;
                SkinForm mainForm;
                try
                {
                    mainForm = SkinForm.CreateDefaulteSkinForm(mainFormType, true);
                }
                catch (SkinFormCreatingException ex)
                {
                    throw new SkinApplicationException("Application error.\n\rShow inner exeption.", ex);
                }
                return new SkinAppInfo(filename, asm, mainForm);
            }
            return null;
        }

        /// <summary>
        /// With osd set to true, only OSDForm instances are returned; otherwise only the remaining
        /// forms are returned. In both cases the order of AllForms is kept.
        /// </summary>
        public SkinForm[] GetForms(bool osd)
        {
            List<SkinForm> forms = new List<SkinForm>();
            foreach (SkinForm form in _allForms)
            {
                if (form is OSDForm)
                {
                    if (osd)
                        forms.Add(form);
                }
                else if (!osd)
                {
                    forms.Add(form);
                }
            }
            return forms.ToArray();
        }

        /// <summary>
        /// Changes the process's current directory to the assembly's folder, and that change lasts
        /// after this call returns. Each DLL in the folder whose simple name matches a reference is
        /// loaded once, ignoring version, and the inner break stops at the first match. Files that
        /// are not valid assemblies are skipped through the empty catch.
        /// </summary>
        private static Assembly LoadAssemblis(string filename)
        {
            FileInfo fileInfo = new FileInfo(filename);
            DirectoryInfo directory = fileInfo.Directory;
            Directory.SetCurrentDirectory(directory.FullName);
            Assembly asm = Assembly.LoadFrom(filename);
            AssemblyName[] references = asm.GetReferencedAssemblies();
            AssemblyName dllName;
            foreach (FileInfo dll in directory.GetFiles("*.dll"))
            {
                try
                {
                    dllName = AssemblyName.GetAssemblyName(dll.FullName);
                    foreach (AssemblyName reference in references)
                    {
                        if (reference.Name == dllName.Name)
                        {
                            Assembly.LoadFile(dll.FullName);
                            break;
                        }
                    }
                }
                catch (BadImageFormatException)
                {
                }
            }
            return asm;
        }
    }

    /// <summary>
    /// Callback that receives the loaded application info.
    /// </summary>
    public delegate void EndOpenApplicationHandler(SkinAppInfo appInfo);
}

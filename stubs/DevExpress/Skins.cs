// Stand-in for DevExpress skins and look-and-feel (DevExpress.Skins.SkinManager, DevExpress.LookAndFeel.UserLookAndFeel):
// only the members part 036 calls. Skins are not drawn; the registered skin names are kept so that
// SkinName takes a registered or built-in name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DevExpress.Skins
{
    public class SkinManager
    {
        private static readonly SkinManager defaultManager = new SkinManager();
        private readonly List<string> skinNames = new List<string>();

        public static SkinManager Default { get { return defaultManager; } }

        /// <summary>Registers the skins an assembly declares through a class with a SkinInfo* string[] property
        /// (element 0 the skin name).</summary>
        public void RegisterAssembly(Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes())
            {
                if (!type.IsClass || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
                    continue;
                foreach (PropertyInfo property in type.GetProperties())
                {
                    if (!property.Name.StartsWith("SkinInfo") || property.PropertyType != typeof(string[]))
                        continue;
                    string[] info = (string[])property.GetValue(Activator.CreateInstance(type), null);
                    if (info != null && info.Length > 0 && !skinNames.Contains(info[0]))
                        skinNames.Add(info[0]);
                }
            }
        }

        public List<string> SkinNames { get { return skinNames; } }
    }
}

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    public class UserLookAndFeel
    {
        private static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();

        public static UserLookAndFeel Default { get { return defaultLookAndFeel; } }

        public string SkinName { get; set; } = "Caramel";
        public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Skin;
        public bool UseDefaultLookAndFeel { get; set; } = true;

        public event EventHandler StyleChanged;

        internal void OnChanged()
        {
            if (StyleChanged != null)
                StyleChanged(this, EventArgs.Empty);
        }
    }
}

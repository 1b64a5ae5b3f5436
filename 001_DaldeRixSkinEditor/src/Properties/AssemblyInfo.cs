using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("SkinEditor")]
[assembly: AssemblyProduct("SkinEditor")]
[assembly: AssemblyDescription("Skin editor of skinnable applications (DaldeRix.Skins)")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("Tests")]

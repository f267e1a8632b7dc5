using System.Reflection;
using System.Runtime.InteropServices;

// App reads title, product, copyright and version; the GUID names the INI folder
// (%ProgramData%\DRAROTEC\{GUID}\TouchFlow.ini).
[assembly: AssemblyTitle("TouchFlow")]
[assembly: AssemblyDescription("Terminale touch di officina: operai, timbrature e lavorazioni")]
[assembly: AssemblyCompany("DRAROTEC")]
[assembly: AssemblyProduct("TouchFlow")]
[assembly: AssemblyCopyright("Copyright © DRAROTEC")]
[assembly: ComVisible(false)]
[assembly: Guid("4e07cb48-51ea-41bd-841d-d301a6737230")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]

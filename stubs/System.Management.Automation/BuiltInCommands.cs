// Stand-in for Windows PowerShell (Microsoft.PowerShell.Commands): the stand-in's own
// commands. Import-Module and Add-PSSnapin make the [Cmdlet] classes of an assembly
// callable in the runspace that runs them; they find the assembly as Engine.cs describes.
using System.Management.Automation;
using System;
using System.Reflection;

namespace Microsoft.PowerShell.Commands
{
    [Cmdlet("Import", "Module")]
    public sealed class ImportModuleCommand : PSCmdlet
    {
        [Parameter(Mandatory = true, Position = 0, ValueFromPipeline = true)]
        [Alias("Assembly")]
        public string[] Name { get; set; }

        protected override void ProcessRecord()
        {
            foreach (string name in Name)
            {
                // Only assemblies are found here, unlike PowerShell, which also imports script and
                // manifest modules.
                Assembly assembly = ModuleLocator.FindModule(name);
                if (assembly == null)
                {
                    WriteError(new ErrorRecord(
                        new System.IO.FileNotFoundException(string.Format("The specified module '{0}' was not loaded because no valid module file was found in any module directory.", name)),
                        "Modules_ModuleNotFound,Microsoft.PowerShell.Commands.ImportModuleCommand", ErrorCategory.ResourceUnavailable, name));
                    continue;
                }
                Runtime.Pipeline.Runspace.ImportAssembly(assembly);
            }
        }
    }

    [Cmdlet(VerbsCommon.Add, "PSSnapin")]
    public sealed class AddPSSnapinCommand : PSCmdlet
    {
        [Parameter(Mandatory = true, Position = 0, ValueFromPipeline = true)]
        public string[] Name { get; set; }

        protected override void ProcessRecord()
        {
            foreach (string name in Name)
            {
                // The snap-in is searched for among assemblies here, not among those registered on
                // the system as in PowerShell.
                Assembly assembly = ModuleLocator.FindSnapIn(name);
                if (assembly == null)
                {
                    WriteError(new ErrorRecord(
                        new ArgumentException(string.Format("The Windows PowerShell snap-in '{0}' is not installed on this computer.", name)),
                        "AddPSSnapInRead,Microsoft.PowerShell.Commands.AddPSSnapinCommand", ErrorCategory.InvalidArgument, name));
                    continue;
                }
                Runtime.Pipeline.Runspace.ImportAssembly(assembly);
            }
        }
    }
}

// Stand-in for the PowerShell console host (powershell.exe -Command "..."): runs one command text in a
// runspace of the PowerShell stand-in and prints, in the order they come, the objects it returns (a collection
// item by item, one property a line), its errors and its warnings; the exit code is 1 when an error was written.
// A user name given to a credential parameter is prompted for its password, read from standard input.
using System;
using System.Collections;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security;

namespace PowerShellHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string command = string.Join(" ", args);
            if (command.StartsWith("-Command ", StringComparison.OrdinalIgnoreCase))
                command = command.Substring("-Command ".Length);
            Runspace.PromptForCredential = PromptForPassword;
            using (Runspace runspace = RunspaceFactory.CreateRunspace())
            {
                runspace.Open();
                Pipeline pipeline = runspace.CreatePipeline(command);
                pipeline.Written = Show;
                try
                {
                    pipeline.Invoke();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                    return 1;
                }
                return pipeline.Error.Count > 0 ? 1 : 0;
            }
        }

        private static PSCredential PromptForPassword(string userName)
        {
            Console.Error.Write("Password for user {0}: ", userName);
            var password = new SecureString();
            foreach (char c in Console.In.ReadLine() ?? string.Empty)
                password.AppendChar(c);
            return new PSCredential(userName, password);
        }

        private static void Show(object written)
        {
            if (written is ErrorRecord)
                Console.Error.WriteLine(written);
            else if (written is WarningRecord)
                Console.WriteLine("WARNING: " + written);
            else
                Print((PSObject)written);
        }

        private static void Print(PSObject item)
        {
            object value = item == null ? null : item.BaseObject;
            if (value is IEnumerable && !(value is string) && !(value is IDictionary))
            {
                // As the console's output does, a collection is shown item by item.
                foreach (object element in (IEnumerable)value)
                    Print(element == null ? null : element as PSObject ?? new PSObject(element));
                return;
            }
            if (value == null || value is string || value.GetType().IsPrimitive || value.ToString() != value.GetType().ToString())
            {
                Console.WriteLine(value);
                return;
            }
            foreach (PSPropertyInfo property in item.Properties)
            {
                object v = property.Value;
                Console.WriteLine("{0,-24}: {1}", property.Name, v is IEnumerable && !(v is string) ? "{" + string.Join(", ", ((IEnumerable)v).Cast<object>()) + "}" : v);
            }
            Console.WriteLine();
        }
    }
}

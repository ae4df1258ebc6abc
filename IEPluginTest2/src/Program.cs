/*
 * Creates a COM object from its registered ProgID, calls its version method through late binding
 * and prints the result, dumping the details of any FileNotFoundException.
 */
using System;
using System.IO;

namespace IEPluginTest2;

internal class Program
{
    private static void Main(string[] args)
    {
        try
        {
            Console.WriteLine("Getting IEPlugin");
            // With dynamic, GetPluginVersion is looked up on the COM object only at runtime, when
            // it is called.
            dynamic launcher = Activator.CreateInstance(Type.GetTypeFromProgID("IEPlugin.IPSLauncher"));
            Console.WriteLine("Calling GetPluginVersion()");
            Console.WriteLine(launcher.GetPluginVersion());
            Console.WriteLine("Done");
        }
        catch (FileNotFoundException e)
        {
            // Only FileNotFoundException is handled here; other exceptions leave Main.
            Console.WriteLine("EXCEPTION:");
            Console.WriteLine("ToString >" + e.ToString());
            Console.WriteLine("Data ToString >" + e.Data.ToString());
            Console.WriteLine("Filename ToString >" + e.FileName);
            Console.WriteLine("Filename ToString >" + e.FusionLog);
            Console.WriteLine("Message > " + e.Message);
            Console.WriteLine("Inner > " + e.InnerException?.ToString());
            Console.WriteLine("StackTrace > " + e.StackTrace);
        }
    }

}

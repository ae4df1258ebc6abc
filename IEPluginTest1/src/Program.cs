/*
 * Console check that creates an IPSLauncher from IEPlugin and prints what GetPluginVersion
 * returns, logging each step.
 */
using System;
using System.Security.Cryptography;
using IEPlugin;

namespace IEPluginTest1
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Getting IEPlugin");
            var oLauncher = new IPSLauncher();
            Console.WriteLine("Calling GetPluginVersion()");
            // Nothing catches exceptions, so a failure here ends the program before "Done" prints.
            Console.WriteLine(oLauncher.GetPluginVersion());
            Console.WriteLine("Done");
        }
    }
}

/*
 * Stand-in for LicensingMachineID.exe, the outside program that prints this machine's licensing
 * ID. It prints an ID computed from the machine itself: a hash of /etc/machine-id, or of the host
 * name where that file is missing, the same on every run.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LicensingMachineID
{
    public class Program
    {
        public static void Main(string[] args)
        {
            string source = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(source));
                Console.WriteLine(BitConverter.ToString(hash, 0, 8).Replace("-", ""));
            }
        }
    }
}

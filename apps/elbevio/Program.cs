// The `elbevio` command that Bridge and ELBEVIO.Runtime point users at:
//   elbevio install [version|latest] [--repository URL] [--snapshots] [--jakarta] [--force]
// ELBEVIO_HOME picks the folder; the jar's path is printed.
using System;
using ElbevioNet;

if (args.Length == 0 || args[0] != "install")
{
    Console.Error.WriteLine("usage: elbevio install [version|latest] [--repository URL] [--snapshots] [--jakarta] [--force]");
    return 2;
}
var options = new InstallOptions();
var version = "latest";
for (var i = 1; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--repository" when i + 1 < args.Length: options.Repository = args[++i]; break;
        case "--snapshots": options.Snapshots = true; break;
        case "--jakarta": options.Jakarta = true; break;
        case "--force": options.Force = true; break;
        default: version = args[i]; break;
    }
}
try
{
    Console.WriteLine(Installer.Install(version, options));
    return 0;
}
catch (InstallException e)
{
    Console.Error.WriteLine("elbevio: " + e.Message);
    return 1;
}

// ElbevioNet example: converts an HTML file to PDF.
//   dotnet run --project examples/HtmlToPdf -- page.html page.pdf
// The bridge it talks to is the one ELBEVIO_BRIDGE names (e.g. the stand-in: tcp://127.0.0.1:4711).
using System;
using System.IO;
using ElbevioNet;

if (args.Length != 2)
{
    Console.Error.WriteLine("usage: HtmlToPdf input.html output.pdf");
    return 2;
}
try
{
    File.WriteAllBytes(args[1], Pdf.HtmlToPdf(args[0]));
    Console.WriteLine("wrote " + args[1]);
    return 0;
}
catch (Exception e) when (e is BridgeException || e is JavaException)
{
    Console.Error.WriteLine(e.Message);
    return 1;
}
finally
{
    Bridge.Shutdown();
}

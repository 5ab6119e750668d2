// Stand-in for the installed program, which is another program and not part of this project.
// It appends one line with its arguments to calistirmalar.log beside its exe and exits, so that a
// launch by Kurucu.Baslat and the --sistem-kaydi run by Kurucu.SistemKaydi can be seen.
using System;
using System.IO;
using System.Reflection;

internal static class KurulanProgram
{
    private static void Main(string[] args)
    {
        string klasor = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        File.AppendAllText(Path.Combine(klasor, "calistirmalar.log"),
            "çalıştı: " + string.Join(" ", args) + Environment.NewLine);
    }
}

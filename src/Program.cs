/*
 * Starts the installer window, or with --sessiz installs without one. The silent target is the
 * value after --hedef; without it, the installed folder and then the default are used. The flags
 * --masaustu-yok, --sistemsiz and --baslatma turn off the second and last Kurucu.Kur arguments and
 * the launch afterwards. The exit code is 0 on success, 1 on Durdur and 2 on other exceptions,
 * with the message also on standard error.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace PdfTurkKurulum
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            Kurucu.Surum = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
            List<string> argumanlar = new List<string>(args);

            if (!argumanlar.Contains("--sessiz"))
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Pencere());
                return 0;
            }

            // --- Sessiz kurulum (pencere açmadan)
            int sira = argumanlar.IndexOf("--hedef");
            string hedef;
            // A trailing --hedef with no value is treated as if it were absent.
            if (sira < 0 || sira + 1 >= argumanlar.Count)
                hedef = Kurucu.KuruluKlasor() ?? Kurucu.VarsayilanKlasor();
            else
                hedef = argumanlar[sira + 1];

            try
            {
                string kurulan = Kurucu.Kur(hedef, !argumanlar.Contains("--masaustu-yok"), true,
                    delegate { }, !argumanlar.Contains("--sistemsiz"));
                if (!argumanlar.Contains("--baslatma"))
                    Kurucu.Baslat(kurulan);
                return 0;
            }
            catch (Durdur ex)
            {
                Kurucu.Yaz("Durdu: " + ex.Message);
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
            catch (Exception ex)
            {
                Kurucu.Yaz("HATA: " + ex);
                Console.Error.WriteLine(ex.Message);
                return 2;
            }
        }
    }
}

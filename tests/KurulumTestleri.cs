/*
 * Runs the installer end to end as separate mono processes and checks the files, registry value,
 * log and processes it leaves behind. Each test instance makes its own temporary folder in the
 * constructor and removes it in Dispose, and every silent install targets that folder. Helpers
 * start either the offline installer, which is the assembly holding Kurucu, or a copy of the web
 * installer. Other helpers serve a package over a local HttpListener, poll for effects that come
 * later, and search a WinForms control tree so the wizard can be driven on its own STA thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// The tests share the registry, the log, the temporary folder and the build output.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PdfTurkKurulum.Tests
{
    public class KurulumTestleri : IDisposable
    {
        /// <summary>
        /// Climbs four folders up from AppContext.BaseDirectory to the folder that holds stubs and
        /// bin; PaketKlasoru and Web build their paths from it.
        /// </summary>
        private static readonly string Kok =
            Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", ".."));
        private static readonly string PaketKlasoru = Path.Combine(Kok, "stubs", "paket");
        private static readonly string Zip = Path.Combine(PaketKlasoru, "PDF-Turk.zip");
        private const string KaldirmaAnahtari = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\PDF-Türk";

        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets a new GUID-named
        /// folder; the "N" format drops the hyphens.
        /// </summary>
        private readonly string gecici = Path.Combine(Path.GetTempPath(), "pdfturk-test-" + Guid.NewGuid().ToString("N"));
        private readonly string program;

        public KurulumTestleri()
        {
            Directory.CreateDirectory(gecici);
            // The folder an install is expected to produce: the chosen target plus the program
            // folder name, which HedefKlasor adds once.
            program = Path.Combine(gecici, Kurucu.Uygulama);
        }

        public void Dispose() { Directory.Delete(gecici, true); }

        // --- Yardımcılar ---------------------------------------------------

        /// <summary>Runs an installer under mono as a user does; returns its exit code.</summary>
        private static int Calistir(string kurucu, string argumanlar)
        {
            // Only the installer path is quoted, so spaces in it survive; argumanlar goes in as
            // is, so callers quote their own values, as Sessiz does with the target.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + kurucu + "\" " + argumanlar);
            psi.UseShellExecute = false;
            using (Process surec = Process.Start(psi))
            {
                surec.WaitForExit();
                return surec.ExitCode;
            }
        }

        private int Sessiz(string kurucu, params string[] ekler)
        {
            // For example, Sessiz(x, "--baslatma") passes --sessiz --hedef "<gecici>" --sistemsiz
            // --baslatma.
            return Calistir(kurucu, "--sessiz --hedef \"" + gecici + "\" --sistemsiz " + string.Join(" ", ekler));
        }

        private static string Cevrimdisi { get { return typeof(Kurucu).Assembly.Location; } }

        /// <summary>A copy of the web installer alone in a folder of its own.</summary>
        private string Web()
        {
            // For a base directory such as bin/Debug/net48/, the parent is "Debug", so the copy
            // comes from bin/Debug/paket/net48.
            string yapi = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            string klasor = Directory.CreateDirectory(Path.Combine(gecici, "web")).FullName;
            string kurucu = Path.Combine(klasor, "PdfTurkKurulum.exe");
            // The new folder holds nothing else, so no PDF-Turk.zip lies beside this installer
            // until a test copies one there.
            File.Copy(Path.Combine(Kok, "bin", yapi, "paket", "net48", "PdfTurkKurulum.exe"), kurucu);
            return kurucu;
        }

        /// <summary>Serves the given bytes at the address that paket.txt names.</summary>
        private static HttpListener Sun(byte[] veri)
        {
            // Only the first line of paket.txt is read, and only its scheme, host and port become
            // the prefix, so any path on that authority gets the same bytes.
            Uri adres = new Uri(File.ReadAllLines(Path.Combine(PaketKlasoru, "paket.txt"))[0]);
            HttpListener dinleyici = new HttpListener();
            dinleyici.Prefixes.Add(adres.GetLeftPart(UriPartial.Authority) + "/");
            dinleyici.Start();
            // Answers every request with the same bytes until GetContext throws once the caller
            // disposes the listener; the empty catch lets the thread end then.
            Thread sunucu = new Thread(delegate()
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext baglam = dinleyici.GetContext();
                        baglam.Response.ContentLength64 = veri.Length;
                        baglam.Response.OutputStream.Write(veri, 0, veri.Length);
                        baglam.Response.Close();
                    }
                }
                catch (Exception) { }
            });
            // A background thread does not keep the test process alive.
            sunucu.IsBackground = true;
            sunucu.Start();
            return dinleyici;
        }

        private void Kuruldu()
        {
            Assert.True(File.Exists(Path.Combine(program, Kurucu.Exe)));
            Assert.True(File.Exists(Path.Combine(program, "_internal", "yer-tutucu.dat")));
        }

        private static bool Bekle(Func<bool> kosul)
        {
            // Polls up to 300 times at 100 ms, about 30 seconds, then tests once more so a
            // condition that turns true on the last wait still counts.
            for (int i = 0; i < 300 && !kosul(); i++) Thread.Sleep(100);
            return kosul();
        }

        private static Control Ara(Control ust, Func<Control, bool> uyan)
        {
            // Depth first in Controls order: a control is tested before its children, and the
            // first match wins; null means no control matched.
            foreach (Control c in ust.Controls)
            {
                if (uyan(c)) return c;
                Control alt = Ara(c, uyan);
                if (alt != null) return alt;
            }
            return null;
        }

        // --- İşler -----------------------------------------------------------

        [Fact]
        public void SessizKurulum_ProgramKlasorunuKurarVeBaslatir()
        {
            Assert.Equal(0, Sessiz(Cevrimdisi));

            Kuruldu();
            Assert.True(File.Exists(Path.Combine(program, "LISANS.txt")));
            Assert.True(File.Exists(Path.Combine(program, "yasal", "BILESENLER.txt")));
            Assert.False(Directory.Exists(Path.Combine(program, "_kurulum-yeni")));
            Assert.False(Directory.Exists(Path.Combine(program, "_onceki-surum")));
            // The installed program writes calistirmalar.log after it is launched, which can be
            // after the installer has exited, so the check polls instead of looking once.
            Assert.True(Bekle(delegate { return File.Exists(Path.Combine(program, "calistirmalar.log")); }));
        }

        [Fact]
        public void Guncelleme_EskiSurumuDegistirirKullaniciDosyasiniKorur()
        {
            // Installing a second time over the first must remove the planted eski.dat under
            // _internal while keeping ayarlar.ini, which the user wrote at the top of the program
            // folder.
            Assert.Equal(0, Sessiz(Cevrimdisi, "--baslatma"));
            File.WriteAllText(Path.Combine(program, "_internal", "eski.dat"), "eski");
            File.WriteAllText(Path.Combine(program, "ayarlar.ini"), "kullanıcının");

            Assert.Equal(0, Sessiz(Cevrimdisi, "--baslatma"));

            Kuruldu();
            Assert.False(File.Exists(Path.Combine(program, "_internal", "eski.dat")));
            Assert.True(File.Exists(Path.Combine(program, "ayarlar.ini")));
            Assert.False(Directory.Exists(Path.Combine(program, "_onceki-surum")));
        }

        [Fact]
        public void WebKurucusu_SunucudanYoksaYandakiPakettenKurar()
        {
            string web = Web();
            // The listener is disposed as soon as this install ends, so nothing answers at the
            // package address after this statement.
            using (Sun(File.ReadAllBytes(Zip)))
                Assert.Equal(0, Sessiz(web, "--baslatma"));
            Kuruldu();

            // This time the server is gone, so the install can succeed only from the zip placed
            // beside the web installer.
            Directory.Delete(program, true);
            File.Copy(Zip, Path.Combine(Path.GetDirectoryName(web), "PDF-Turk.zip"));
            Assert.Equal(0, Sessiz(web, "--baslatma"));
            Kuruldu();
        }

        [Fact]
        public void Sihirbaz_LisansOnaylaninceYazilanKlasoreKurar()
        {
            Pencere pencere = null;
            ManualResetEvent acildi = new ManualResetEvent(false);
            // WinForms needs an STA thread with its own message loop; Shown releases the test
            // thread once the window is up, waiting at most 30 seconds.
            Thread arayuz = new Thread(delegate()
            {
                pencere = new Pencere();
                pencere.Shown += delegate { acildi.Set(); };
                Application.Run(pencere);
            });
            arayuz.SetApartmentState(ApartmentState.STA);
            arayuz.Start();
            Assert.True(acildi.WaitOne(30000));

            // Controls are touched only on the UI thread through Invoke. Kur stays disabled until
            // the licence box is ticked, and the one single-line TextBox takes the target folder.
            pencere.Invoke((MethodInvoker)delegate
            {
                Button kur = (Button)Ara(pencere, delegate(Control c) { return c.Text == "Kur"; });
                CheckBox kabul = (CheckBox)Ara(pencere, delegate(Control c) { return c.Text.StartsWith("Lisans"); });
                TextBox alan = (TextBox)Ara(pencere, delegate(Control c) { return c is TextBox && !((TextBox)c).Multiline; });
                Assert.False(kur.Enabled);
                kabul.Checked = true;
                Assert.True(kur.Enabled);
                alan.Text = gecici;
                kur.PerformClick();
            });

            // Under Mono the shell step fails, so the last page is the error page.
            Button kapat = null;
            // Each poll searches the control tree again on the UI thread, because the Kapat button
            // appears only when the wizard reaches its last page.
            Assert.True(Bekle(delegate
            {
                pencere.Invoke((MethodInvoker)delegate { kapat = (Button)Ara(pencere, delegate(Control c) { return c.Text == "Kapat"; }); });
                return kapat != null;
            }));
            Kuruldu();
            // Clicking Kapat closes the window, which ends Application.Run, so the UI thread
            // should finish within 10 seconds.
            pencere.Invoke((MethodInvoker)delegate { kapat.PerformClick(); });
            Assert.True(arayuz.Join(10000));
        }

        // --- Kurallar ve hata yolları ---------------------------------------

        [Fact]
        public void HedefKlasor_ProgramKlasorunuBirKezEkler()
        {
            string secilen = Path.Combine(gecici, "Uygulamalar");
            // For example, ".../Uygulamalar/" gives ".../Uygulamalar/" plus the program folder
            // name; a path that already ends in that name, even with trailing slashes, comes back
            // unchanged, and a drive root gets the name added.
            Assert.Equal(Path.Combine(secilen, Kurucu.Uygulama), Kurucu.HedefKlasor(secilen));
            Assert.Equal(Path.Combine(secilen, Kurucu.Uygulama), Kurucu.HedefKlasor(secilen + "/"));
            Assert.Equal(program, Kurucu.HedefKlasor(program));
            Assert.Equal(program, Kurucu.HedefKlasor(program + "//"));
            string kok = Path.GetPathRoot(gecici);
            Assert.Equal(Path.Combine(kok, Kurucu.Uygulama), Kurucu.HedefKlasor(kok));
        }

        [Fact]
        public void SessizKurulum_HedefVerilmezseKayitliKlasoreKurar()
        {
            // No --hedef is passed, so the target can only come from InstallLocation under the
            // per-user uninstall key; the finally removes the key so later tests do not see it.
            using (RegistryKey anahtar = Registry.CurrentUser.CreateSubKey(KaldirmaAnahtari))
                anahtar.SetValue("InstallLocation", program);
            try
            {
                Assert.Equal(0, Calistir(Cevrimdisi, "--sessiz --sistemsiz --baslatma"));
                Kuruldu();
            }
            finally { Registry.CurrentUser.DeleteSubKeyTree(KaldirmaAnahtari); }
        }

        [Fact]
        public void ProgramAcikken_KurulumDurur()
        {
            Assert.Equal(0, Sessiz(Cevrimdisi, "--baslatma"));
            string eski = Path.Combine(program, "_internal", "eski.dat");
            File.WriteAllText(eski, "eski");
            // A copy of /bin/sleep named Kurucu.Surec gives a running process with that name for
            // 60 seconds.
            string uyku = Path.Combine(Directory.CreateDirectory(Path.Combine(gecici, "uyku")).FullName, Kurucu.Surec);
            File.Copy("/bin/sleep", uyku);
            // Deleting the log first means the Contains check below can only match text written by
            // this run.
            File.Delete(Kurucu.Gunluk);
            using (Process acik = Process.Start(uyku, "60"))
                try { Assert.Equal(1, Sessiz(Cevrimdisi, "--baslatma")); }
                finally { acik.Kill(); acik.WaitForExit(); }
            // Exit code 1 and the surviving eski.dat show the installer stopped before replacing
            // anything.
            Assert.True(File.Exists(eski));
            Assert.Contains("Durdu: PDF-Türk şu an açık", File.ReadAllText(Kurucu.Gunluk));
        }

        [Fact]
        public void BozukYaDaAlinamayanIndirme_KurulumuDurdurur()
        {
            string web = Web();
            byte[] bozuk = File.ReadAllBytes(Zip);
            // XOR with 0xff flips every bit of the middle byte, corrupting the download while
            // keeping its length.
            bozuk[bozuk.Length / 2] ^= 0xff;
            using (Sun(bozuk))
                Assert.Equal(1, Sessiz(web, "--baslatma"));
            // A failed download must leave no partial .part file in the temporary folder.
            Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "PDF-Turk-Kurulum-*.part"));

            // With no server and no zip beside the web installer, the package cannot be obtained
            // at all, so the run fails and nothing is installed.
            Assert.Equal(1, Sessiz(web, "--baslatma"));
            Assert.False(File.Exists(Path.Combine(program, Kurucu.Exe)));
        }
    }
}

/*
 * Installs a Windows desktop application for the current user. Kur resolves the target folder and
 * stops if the program is running or the disk is short of space. It gets the package zip from
 * Paket, unpacks it into a staging subfolder, and swaps in the new executable and _internal folder
 * through Degistir, which keeps the old copies aside until the swap succeeds. It then copies the
 * text and legal files, removes the staging and backup folders, and, when sistem is true, adds
 * shortcuts, the uninstall registry entry and the PDF association. Progress runs from 0 to 1
 * through the Bildir callback in fixed bands, every step appends to the Gunluk log, and conditions
 * meant for the user are thrown as Durdur.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace PdfTurkKurulum
{
    /// <summary>
    /// An exception whose message is written as an instruction to the person installing. Kur and
    /// Paket throw it for expected stop conditions, while other exceptions pass through as they
    /// are.
    /// </summary>
    internal class Durdur : Exception { public Durdur(string metin) : base(metin) { } }

    /// <summary>
    /// All members are static, so Surum and Gunluk are process-wide state read by every step.
    /// </summary>
    internal static class Kurucu
    {
        public const string Uygulama = "PDF-Türk";
        public const string Exe = "PDF-Türk.exe";
        public const string Surec = "PDF-Türk";
        public const string Yayinci = "Örnek Yayıncı";
        public const string Site = "https://pdf-turk.example/";
        private const string KaldirmaAnahtari =
            @"Software\Microsoft\Windows\CurrentVersion\Uninstall\PDF-Türk";
        /// <summary>
        /// This subfolder inside the install folder holds the previous executable and _internal
        /// during a swap. Kur deletes it once the swap has succeeded.
        /// </summary>
        private const string Onceki = "_onceki-surum";
        /// <summary>
        /// This is the minimum free space on the target drive, in MB, checked by Kur after the
        /// target folder is created.
        /// </summary>
        private const long GerekenMb = 300;
        /// <summary>
        /// This is public so a caller can set the version before Kur runs. It feeds the log, the
        /// download User-Agent and DisplayVersion.
        /// </summary>
        public static string Surum = "?";
        /// <summary>
        /// The log sits in the temp folder and is appended to, never truncated, so several runs
        /// accumulate in one file.
        /// </summary>
        public static string Gunluk = Path.Combine(Path.GetTempPath(), "PDF-Turk-Kurulum.log");

        public static void Yaz(string metin)
        {
            // Logging errors are swallowed so that a locked or unwritable log never interrupts the
            // install. Each line starts with a sortable local timestamp.
            try { File.AppendAllText(Gunluk, DateTime.Now.ToString("s") + " " + metin + Environment.NewLine, Encoding.UTF8); }
            catch { }
        }

        public static string VarsayilanKlasor()
        {
            // The default folder lies under the user's own local profile, in a Programs folder
            // named after Uygulama.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                "Programs", Uygulama);
        }

        // Kullanıcı bir klasör seçer, PDF-Türk onun İÇİNE kurulur.
        public static string HedefKlasor(string secilen)
        {
            // Trailing separators are stripped so that GetFileName returns the last folder name
            // instead of an empty string; a drive root keeps its separator, since "C:" alone
            // means the current folder on that drive.
            string tam = Path.GetFullPath(secilen.Trim());
            // For example, "D:\Apps\" becomes "D:\Apps", while "D:\" is left alone because its
            // length equals its root's length.
            if (tam.Length > Path.GetPathRoot(tam).Length) tam = tam.TrimEnd('\\', '/');
            // For example, "D:\Apps" gets a Uygulama subfolder appended. A path whose last folder
            // already equals Uygulama in any letter case is used unchanged.
            if (!string.Equals(Path.GetFileName(tam), Uygulama, StringComparison.OrdinalIgnoreCase))
                return Path.Combine(tam, Uygulama);
            return tam;
        }

        // Kayıt defterindeki önceki kurulumun konumu; yoksa null.
        public static string KuruluKlasor()
        {
            try
            {
                // This reads the same per-user uninstall key that Kaydet writes. A missing key, a
                // missing, non-string or empty value, or any registry exception all give null.
                using (RegistryKey anahtar = Registry.CurrentUser.OpenSubKey(KaldirmaAnahtari))
                {
                    string konum = anahtar == null ? null : anahtar.GetValue("InstallLocation") as string;
                    return string.IsNullOrEmpty(konum) ? null : konum;
                }
            }
            catch { return null; }
        }

        public static bool Calisiyor()
        {
            // The installer's own process id is excluded, so a process sharing the Surec name that
            // is the installer itself does not count as running.
            foreach (Process s in Process.GetProcessesByName(Surec))
                if (s.Id != Process.GetCurrentProcess().Id) return true;
            return false;
        }

        /// <summary>
        /// The callback receives the overall progress fraction between 0 and 1 and a status text.
        /// It is called synchronously on the installing thread.
        /// </summary>
        public delegate void Bildir(double oran, string metin);

        // Paket önce içine gömülü kaynaktan, yoksa kurulum dosyasının yanından, o da yoksa indirilerek alınır;
        // yandaki ve indirilen paket SHA-256 ile doğrulanır.
        private static System.IO.Stream Paket(Bildir bildir)
        {
            Assembly kendi = Assembly.GetExecutingAssembly();
            // An embedded zip is returned without a hash check, and the caller owns and disposes
            // the stream.
            Stream gomulu = kendi.GetManifestResourceStream("PDF-Turk.zip");
            if (gomulu != null) return gomulu;

            // paket.txt is expected to hold four lines: the download URL, the package file name,
            // its size in bytes and its SHA-256 hex digest. Trim removes the '\r' left by CRLF
            // line endings.
            Stream bilgi = kendi.GetManifestResourceStream("paket.txt");
            if (bilgi == null) throw new Durdur("Kurulum dosyası eksik. Lütfen yeniden indirin.");
            string[] satir;
            using (StreamReader oku = new StreamReader(bilgi, Encoding.UTF8))
                satir = oku.ReadToEnd().Split('\n');
            string url = satir[0].Trim();
            string ad = satir[1].Trim();
            long boyut = long.Parse(satir[2].Trim());
            // The digest is lowercased so it compares equal to Hex output.
            string ozet = satir[3].Trim().ToLowerInvariant();

            string yaninda = Path.Combine(Path.GetDirectoryName(kendi.Location), ad);
            // The size is compared first, so a file of the wrong size is never hashed. A file
            // whose hash does not match falls through to the download instead of failing.
            if (File.Exists(yaninda) && new FileInfo(yaninda).Length == boyut)
            {
                bildir(0.03, "Program paketi denetleniyor …");
                using (FileStream f = File.OpenRead(yaninda))
                using (SHA256 s = SHA256.Create())
                    if (Hex(s.ComputeHash(f)) == ozet)
                    {
                        Yaz("Yandaki paket: " + yaninda);
                        // The file is reopened because hashing consumed the first stream. This
                        // copy has no DeleteOnClose, so the neighbouring package stays on disk.
                        return File.OpenRead(yaninda);
                    }
            }

            // The temp name is derived from the package name, so a retry reuses the same path, and
            // File.Create truncates any leftover.
            string gecici = Path.Combine(Path.GetTempPath(), "PDF-Turk-Kurulum-" + ad + ".part");
            Yaz("İndir " + url);
            try
            {
                try
                {
                    // The flags are OR'd in so protocols already enabled stay enabled. If the
                    // runtime rejects the newer flag, only Tls12 is added.
                    ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12 | (SecurityProtocolType)0x3000 /* Tls13 */;
                }
                catch (NotSupportedException)
                {
                    ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                }
                System.Net.HttpWebRequest istek = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                istek.UserAgent = "PDF-Turk-Setup/" + Surum;
                istek.Timeout = 30000;
                istek.ReadWriteTimeout = 60000;
                // Authenticating proxies receive the logged-on user's credentials.
                if (istek.Proxy != null) istek.Proxy.Credentials = System.Net.CredentialCache.DefaultCredentials;
                using (System.Net.HttpWebResponse cevap = (System.Net.HttpWebResponse)istek.GetResponse())
                using (Stream bagli = cevap.GetResponseStream())
                using (FileStream dosya = File.Create(gecici))
                using (SHA256 s = SHA256.Create())
                {
                    // Each chunk is written and fed to the hash in the same pass, so the file
                    // never needs a second read for verification.
                    byte[] arabellek = new byte[64 * 1024];
                    long indi = 0, raporlanan = 0;
                    int n;
                    while ((n = bagli.Read(arabellek, 0, arabellek.Length)) > 0)
                    {
                        dosya.Write(arabellek, 0, n);
                        s.TransformBlock(arabellek, 0, n, null, 0);
                        indi += n;
                        // Reading stops as soon as more bytes than expected arrive, and the size
                        // check below then rejects the download.
                        if (indi > boyut) break;
                        // A report goes out after more than 1 MiB since the last one, or exactly
                        // at the end. For example, 50 of 100 MiB gives 0.02 + 0.43 × 0.5 = 0.235,
                        // and completion gives 0.45.
                        if (indi - raporlanan > 1 << 20 || indi == boyut)
                        {
                            raporlanan = indi;
                            bildir(0.02 + 0.43 * indi / boyut, "Program indiriliyor … " + (indi >> 20) + " / " + (boyut >> 20) + " MB");
                        }
                    }
                    // Finishing with zero bytes completes the hash so s.Hash becomes readable.
                    s.TransformFinalBlock(arabellek, 0, 0);
                    // This rejects a stream that ended early, one cut off after overflowing, and
                    // one with a digest mismatch, all alike.
                    if (indi != boyut || Hex(s.Hash) != ozet)
                        throw new Durdur("İndirme eksik ya da bozuk. Lütfen yeniden deneyin.");
                }
            }
            catch (System.Net.WebException hata)
            {
                // The partial file is removed, and the original message is appended to the
                // user-facing text to help diagnosis.
                Yaz("İndirme hatası: " + hata);
                try { File.Delete(gecici); } catch { }
                throw new Durdur("Program indirilemedi. İnternet bağlantınızı denetleyip yeniden deneyin.\r\n\r\n(" + hata.Message + ")");
            }
            catch (Durdur) { try { File.Delete(gecici); } catch { } throw; }
            // DeleteOnClose removes the downloaded temp file when the caller disposes the returned
            // stream.
            return new FileStream(gecici, FileMode.Open, FileAccess.Read, FileShare.Read, 64 * 1024, FileOptions.DeleteOnClose);
        }

        /// <summary>
        /// Hex produces two lowercase digits per byte; for example, {0x0A, 0xFF} becomes "0aff".
        /// </summary>
        private static string Hex(byte[] b)
        {
            StringBuilder s = new StringBuilder(b.Length * 2);
            foreach (byte x in b) s.Append(x.ToString("x2"));
            return s.ToString();
        }

        /// <summary>
        /// Kur returns the resolved install folder. When sistem is false, masaustu and pdfKaydi are
        /// ignored because the whole shortcut and registry block is skipped.
        /// </summary>
        public static string Kur(string secilen, bool masaustu, bool pdfKaydi, Bildir bildir, bool sistem = true)
        {
            string klasor = HedefKlasor(secilen);
            Yaz("Kurulum " + Surum + " -> " + klasor);
            // This check runs before any file is touched, so a running program leaves the existing
            // install untouched.
            if (Calisiyor()) throw new Durdur("PDF-Türk şu an açık. Lütfen programı kapatıp yeniden deneyin.");

            Directory.CreateDirectory(klasor);
            // The folder is created first so the path exists. Free bytes are divided down to whole
            // MB, so 314,572,799 bytes gives 299 MB and fails the 300 MB minimum.
            long bosMb = new DriveInfo(Path.GetPathRoot(klasor)).AvailableFreeSpace / (1024 * 1024);
            if (bosMb < GerekenMb)
                throw new Durdur("Diskte yeterli yer yok (" + bosMb + " MB boş, " + GerekenMb + " MB gerekli).");

            // Staging inside the target keeps the later Directory.Move calls on one volume, which
            // they require. Sil clears leftovers from an earlier interrupted run.
            string hazirlanan = Path.Combine(klasor, "_kurulum-yeni");
            Sil(hazirlanan);

            // The trailing separator stops a sibling such as "_kurulum-yeni2" from passing the
            // prefix check.
            string hedefYol = Path.GetFullPath(hazirlanan) + Path.DirectorySeparatorChar;
            using (Stream paket = Paket(bildir))
            using (ZipArchive paketZip = new ZipArchive(paket, ZipArchiveMode.Read))
            {
                int i = 0, toplam = paketZip.Entries.Count;
                foreach (ZipArchiveEntry par in paketZip.Entries)
                {
                    // An entry such as "../x.dll" resolves outside staging, fails the prefix check
                    // and aborts the whole install before anything is swapped.
                    string tam = Path.GetFullPath(Path.Combine(hazirlanan, par.FullName));
                    if (!tam.StartsWith(hedefYol, StringComparison.OrdinalIgnoreCase))
                        throw new Durdur("Program paketi geçersiz. Lütfen kurulumu yeniden indirin.");
                    // Zip directory entries are recognised by a trailing slash or backslash.
                    if (par.FullName.EndsWith("/") || par.FullName.EndsWith(@"\"))
                        Directory.CreateDirectory(tam);
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(tam));
                        // File.Create overwrites, so a duplicate entry name leaves the last copy
                        // in place.
                        using (Stream ic = par.Open(), cik = File.Create(tam)) ic.CopyTo(cik);
                    }
                    i++;
                    // Extraction spans 0.45 to 0.80. With 200 entries, entry 40 reports 0.45 +
                    // 0.35 × 40 / 200 = 0.52. An empty archive never runs the loop, so there is no
                    // division by zero.
                    if (i % 40 == 0 || i == toplam) bildir(0.45 + 0.35 * i / toplam, "Dosyalar açılıyor …");
                }
            }

            // Açılan pakette yanında _internal klasörü bulunan PDF-Türk.exe aranır; onun klasörü programın kendisidir.
            string kaynak = null;
            // The first executable found that has a sibling _internal folder wins. Copies without
            // one are skipped.
            foreach (string exe in Directory.GetFiles(hazirlanan, Exe, SearchOption.AllDirectories))
                if (Directory.Exists(Path.Combine(Path.GetDirectoryName(exe), "_internal"))) { kaynak = Path.GetDirectoryName(exe); break; }
            if (kaynak == null) throw new Durdur("Program paketi eksik. Lütfen kurulumu yeniden indirin.");

            bildir(0.82, "Program yerleştiriliyor …");
            // Degistir moves the executable and _internal out of kaynak, so only the remaining
            // files, such as the .txt files and yasal, stay there for the steps below.
            Degistir(kaynak, klasor);

            // Yazı dosyaları ve yasal klasörü hedefe eklenir/yenilenir.
            foreach (string txt in Directory.GetFiles(kaynak, "*.txt"))
                File.Copy(txt, Path.Combine(klasor, Path.GetFileName(txt)), true);
            // The legal folder is replaced as a whole rather than merged, so files dropped from
            // the package disappear.
            string yasalDosyalari = Path.Combine(kaynak, "yasal");
            if (Directory.Exists(yasalDosyalari))
            {
                Sil(Path.Combine(klasor, "yasal"));
                Directory.Move(yasalDosyalari, Path.Combine(klasor, "yasal"));
            }
            // The license files are removed when the new package lacks them, so no stale copy
            // remains. Other .txt files in the target are not pruned this way.
            if (!File.Exists(Path.Combine(kaynak, "LISANSLAR-UCUNCU-TARAF.txt"))) Sil(Path.Combine(klasor, "LISANSLAR-UCUNCU-TARAF.txt"));
            if (!File.Exists(Path.Combine(kaynak, "LICENSE.txt"))) Sil(Path.Combine(klasor, "LICENSE.txt"));

            // Staging and the backup are deleted only after a successful swap. Sil only logs
            // failures, so leftovers never fail the install.
            Sil(hazirlanan);
            Sil(Path.Combine(klasor, Onceki));

            if (sistem)
            {
                bildir(0.90, "Kısayollar ve dosya ilişkilendirmesi …");
                // The Start menu shortcut is always made when sistem is true, and the desktop one
                // only when masaustu is set.
                Kisayol(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), "PDF-Türk.lnk"), klasor);
                if (masaustu)
                    Kisayol(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "PDF-Türk.lnk"), klasor);
                // Registration comes after the files are in place so that EstimatedSize measures
                // the installed folder.
                Kaydet(klasor);
                if (pdfKaydi) SistemKaydi(klasor);
            }

            bildir(1.0, "Bitti");
            Yaz("Kurulum tamam");
            return klasor;
        }

        // Eski exe ve _internal önce _onceki-surum klasörüne taşınır, sonra yenileri yerleştirilir; bir hata
        // olursa eski sürüm geri konur.
        private static void Degistir(string kaynak, string hedef)
        {
            // Only these two items are swapped; everything else in the target folder is left
            // alone.
            string[] simdi = { Exe, "_internal" };
            string eski = Path.Combine(hedef, Onceki);
            // A fresh, empty backup folder is made so that earlier contents cannot mix with this
            // run's moved items.
            Sil(eski);
            Directory.CreateDirectory(eski);
            List<string> tasinan = new List<string>();
            try
            {
                foreach (string ad in simdi)
                {
                    string konum = Path.Combine(hedef, ad);
                    // Moving the old copies out is retried through Tekrarla, and each success is
                    // recorded so rollback moves back exactly what was moved.
                    if (File.Exists(konum)) { Tekrarla(() => File.Move(konum, Path.Combine(eski, ad))); tasinan.Add(ad); }
                    else if (Directory.Exists(konum)) { Tekrarla(() => Directory.Move(konum, Path.Combine(eski, ad))); tasinan.Add(ad); }
                }
                // _internal goes in before the executable, so a failure here leaves no new
                // executable without its folder.
                Directory.Move(Path.Combine(kaynak, "_internal"), Path.Combine(hedef, "_internal"));
                File.Move(Path.Combine(kaynak, Exe), Path.Combine(hedef, Exe));
            }
            catch (Exception hata)
            {
                // Rollback deletes whatever new pieces arrived, then restores only the moved
                // items. On a first install, tasinan is empty and the target is simply cleared.
                // The rethrow makes Kur stop.
                Yaz("Değiştirme hatası, eski sürüm geri konuyor: " + hata);
                foreach (string ad in simdi) Sil(Path.Combine(hedef, ad));
                foreach (string ad in tasinan)
                {
                    string yol = Path.Combine(eski, ad);
                    if (File.Exists(yol)) File.Move(yol, Path.Combine(hedef, ad));
                    else Directory.Move(yol, Path.Combine(hedef, ad));
                }
                throw;
            }
        }

        /// <summary>
        /// Tekrarla allows up to 31 attempts (deneme 0 to 30) with one second between them, about
        /// 30 seconds in all, for IO and access errors. Any other exception type propagates at
        /// once.
        /// </summary>
        private static void Tekrarla(ThreadStart is_)
        {
            for (int deneme = 0; ; deneme++)
            {
                try { is_(); return; }
                catch (IOException) { if (deneme >= 30) throw; System.Threading.Thread.Sleep(1000); }
                catch (UnauthorizedAccessException) { if (deneme >= 30) throw; System.Threading.Thread.Sleep(1000); }
            }
        }

        /// <summary>
        /// Sil is a best-effort recursive delete. A missing path does nothing, and a failure is
        /// only logged, so callers cannot tell it failed.
        /// </summary>
        private static void Sil(string yol)
        {
            try
            {
                if (Directory.Exists(yol)) Directory.Delete(yol, true);
                else if (File.Exists(yol)) File.Delete(yol);
            }
            catch (Exception hata) { Yaz("Silinemedi: " + yol + " – " + hata.Message); }
        }

        // Windows Script Host COM ile kısayol — NuGet bağımlılığı olmadan.
        private static void Kisayol(string baglanti, string klasor)
        {
            // The parent folder is created so the shortcut has a folder to be saved into.
            Directory.CreateDirectory(Path.GetDirectoryName(baglanti));
            // The shell object is late-bound through its ProgID and driven by reflection. Save
            // writes the .lnk file at the given path.
            Type tip = Type.GetTypeFromProgID("WScript.Shell");
            object kabuk = Activator.CreateInstance(tip);
            try
            {
                object kisayol = tip.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, kabuk, new object[] { baglanti });
                Type sinif = kisayol.GetType();
                string exe = Path.Combine(klasor, Exe);
                sinif.InvokeMember("TargetPath", BindingFlags.SetProperty, null, kisayol, new object[] { exe });
                sinif.InvokeMember("Arguments", BindingFlags.SetProperty, null, kisayol, new object[] { "" });
                sinif.InvokeMember("WorkingDirectory", BindingFlags.SetProperty, null, kisayol, new object[] { klasor });
                // The icon is taken from index 0 of the installed executable.
                sinif.InvokeMember("IconLocation", BindingFlags.SetProperty, null, kisayol, new object[] { exe + ",0" });
                sinif.InvokeMember("Description", BindingFlags.SetProperty, null, kisayol, new object[] { "PDF-Türk – PDF okuma ve düzenleme" });
                sinif.InvokeMember("Save", BindingFlags.InvokeMethod, null, kisayol, null);
                Marshal.FinalReleaseComObject(kisayol);
            }
            finally { Marshal.FinalReleaseComObject(kabuk); }
        }

        /// <summary>
        /// BoyutKb sums every file size recursively, skipping unreadable files, and truncates to
        /// whole KB; for example, 1,500 bytes gives 1.
        /// </summary>
        private static long BoyutKb(string klasor)
        {
            long baytlar = 0;
            foreach (string f in Directory.GetFiles(klasor, "*", SearchOption.AllDirectories))
                try { baytlar += new FileInfo(f).Length; } catch { }
            return baytlar / 1024;
        }

        private static void Kaydet(string klasor)
        {
            string exe = Path.Combine(klasor, Exe);
            // The key is created under the current user, where KuruluKlasor reads it back. Both
            // uninstall commands run the installed executable, and the quiet variant adds an extra
            // flag.
            using (RegistryKey anahtar = Registry.CurrentUser.CreateSubKey(KaldirmaAnahtari))
            {
                anahtar.SetValue("DisplayName", Uygulama);
                anahtar.SetValue("DisplayVersion", Surum);
                anahtar.SetValue("Publisher", Yayinci);
                anahtar.SetValue("DisplayIcon", "\"" + exe + "\",0");
                anahtar.SetValue("InstallLocation", klasor);
                anahtar.SetValue("UninstallString", "\"" + exe + "\" --pdfturk-kaldir");
                anahtar.SetValue("QuietUninstallString", "\"" + exe + "\" --pdfturk-kaldir --still");
                anahtar.SetValue("URLInfoAbout", Site);
                anahtar.SetValue("HelpLink", Site);
                anahtar.SetValue("InstallDate", DateTime.Now.ToString("yyyyMMdd"));
                // The two flags are stored as DWORD 1.
                anahtar.SetValue("NoModify", 1, RegistryValueKind.DWord);
                anahtar.SetValue("NoRepair", 1, RegistryValueKind.DWord);
                // The size in KB is capped at int.MaxValue before the cast so it fits the DWORD
                // value.
                anahtar.SetValue("EstimatedSize", (int)Math.Min(int.MaxValue, BoyutKb(klasor)), RegistryValueKind.DWord);
            }
        }

        // Kurulu programı --sistem-kaydi ile çalıştırıp PDF ilişkilendirmesini ona yaptırır; en çok 30 sn beklenir.
        private static void SistemKaydi(string klasor)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(klasor, Exe), "--sistem-kaydi");
                psi.WorkingDirectory = klasor;
                // UseShellExecute must be false for CreateNoWindow to apply. If the 30-second wait
                // ends first, the process is left running and the install continues.
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                using (Process surec = Process.Start(psi)) surec.WaitForExit(30000);
            }
            catch (Exception hata) { Yaz("Sistem kaydı: " + hata.Message); }
        }

        public static void Baslat(string klasor)
        {
            // The shell launch returns immediately without waiting, and the working directory is
            // the install folder.
            Process.Start(new ProcessStartInfo(Path.Combine(klasor, Exe))
            {
                WorkingDirectory = klasor,
                UseShellExecute = true
            });
        }
    }
}

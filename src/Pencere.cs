/*
 * Drives a three-page installer window: a welcome page with license text, folder and option
 * choices, a progress page that calls Kurucu.Kur on a worker thread, and a result page showing
 * success or the error. Each page first disposes the previous page's controls, then rebuilds the
 * page panel and the bottom button bar. Pages share state through fields. The first page's options
 * are copied before the worker starts, the worker writes the result folder or an error message,
 * and the result page reads and clears that message. The closing handler checks the same fields to
 * decide whether closing is refused, confirmed or allowed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace PdfTurkKurulum
{
    internal class Pencere : Form
    {
        private static readonly Color Turkuaz = Color.FromArgb(14, 159, 159);
        private static readonly Color Kirmizi = Color.FromArgb(198, 3, 13);

        private readonly Panel sayfa = new Panel();
        private readonly FlowLayoutPanel alt = new FlowLayoutPanel();
        private readonly Font baslikYazi = new Font("Segoe UI Semibold", 14.0f);

        /// <summary>
        /// True when Kurucu.KuruluKlasor returned a folder at startup; it switches the welcome text
        /// to the update wording and the main button to "Güncelle".
        /// </summary>
        private readonly bool varolan;
        /// <summary>
        /// Starts as the installed or default folder and follows every edit of the folder text box,
        /// so the progress page takes whatever text is there when it starts.
        /// </summary>
        private string klasor;
        private bool masaustu = true;
        private bool pdfKaydi = true;

        private bool calisiyor;     // kurulum sürerken kapatılmasın
        /// <summary>
        /// Set by the Kapat and Bitir buttons so the closing handler skips the exit confirmation.
        /// </summary>
        private bool bitti;
        /// <summary>
        /// Folder returned by Kurucu.Kur; once it is non-null, the window closes without
        /// confirmation.
        /// </summary>
        private string sonucKlasor;
        /// <summary>
        /// Written by the worker thread on failure and cleared by the result page after it is
        /// shown.
        /// </summary>
        private string hata;

        public Pencere()
        {
            Text = "PDF-Türk " + Kurucu.Surum + " – Kurulum";
            Font = new Font("Segoe UI", 9.5f);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(620, 540);
            MinimumSize = new Size(580, 520);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Color.White;
            // If the icon can't be extracted, the failure is ignored and the form keeps its
            // default icon.
            try { Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); }
            catch { }

            // A non-null installed folder both marks this run as an update and becomes the
            // proposed target; otherwise the default folder is proposed.
            string doluKlasor = Kurucu.KuruluKlasor();
            varolan = doluKlasor != null;
            klasor = doluKlasor ?? Kurucu.VarsayilanKlasor();

            // Üst kırmızı/turkuaz şerit
            Panel serit = new Panel { Dock = DockStyle.Top, Height = 4 };
            serit.Paint += delegate(object s, PaintEventArgs e)
            {
                // Red fills the left 72% of the strip and turquoise the rest; a width of 620 gives
                // 446 red pixels after integer division and 174 turquoise.
                int bolum = serit.Width * 72 / 100;
                using (SolidBrush b = new SolidBrush(Kirmizi))
                    e.Graphics.FillRectangle(b, 0, 0, bolum, 4);
                using (SolidBrush b = new SolidBrush(Turkuaz))
                    e.Graphics.FillRectangle(b, bolum, 0, serit.Width - bolum, 4);
            };

            alt.Dock = DockStyle.Bottom;
            alt.Height = 56;
            alt.FlowDirection = FlowDirection.RightToLeft;
            alt.Padding = new Padding(16, 11, 16, 8);
            alt.BackColor = Color.FromArgb(243, 245, 247);

            sayfa.Dock = DockStyle.Fill;
            sayfa.Padding = new Padding(24, 18, 24, 8);

            // Docking lays out later-added controls first, so the strip and the bottom bar claim
            // their edges before the page panel fills what remains.
            Controls.Add(sayfa);
            Controls.Add(alt);
            Controls.Add(serit);

            FormClosing += delegate(object s, FormClosingEventArgs e)
            {
                // While the worker runs, every close request is refused without a prompt.
                if (calisiyor) { e.Cancel = true; return; }
                // Until a result exists, closing asks for confirmation with No as the default;
                // only Yes lets the window close, and this includes closing after a failed
                // install.
                if (sonucKlasor == null && !bitti &&
                    MessageBox.Show(this, "Kurulumdan çıkılsın mı?", "Kurulum",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    e.Cancel = true;
            };

            // Built only after both panels are in Controls, since the page builders add controls
            // to sayfa and alt.
            SayfaBaslangic();
        }

        // --- Yardımcılar ---------------------------------------------------

        private Label Baslik(string metin)
        {
            return new Label
            {
                Text = metin,
                Font = baslikYazi,
                ForeColor = Color.FromArgb(28, 40, 51),
                AutoSize = true
            };
        }

        /// <summary>
        /// Text wraps at the page panel's width minus 48, the sum of its left and right padding; a
        /// maximum height of 0 leaves the height unlimited.
        /// </summary>
        private Label Paragraf(string metin)
        {
            return new Label
            {
                Text = metin,
                AutoSize = true,
                ForeColor = Color.FromArgb(62, 76, 89),
                MaximumSize = new Size(sayfa.ClientSize.Width - 48, 0)
            };
        }

        /// <summary>
        /// The button is added straight to the bottom bar, which flows right to left, so the first
        /// button created on a page sits at the far right; the primary style is a flat turquoise
        /// button.
        /// </summary>
        private Button Dugme(string metin, EventHandler tik, bool birincil)
        {
            Button b = new Button();
            b.Text = metin;
            b.AutoSize = true;
            b.MinimumSize = new Size(110, 32);
            b.Click += tik;
            b.Margin = new Padding(8, 0, 0, 0);
            if (birincil)
            {
                b.FlatStyle = FlatStyle.Flat;
                b.FlatAppearance.BorderColor = Turkuaz;
                b.BackColor = Turkuaz;
                b.ForeColor = Color.White;
            }
            alt.Controls.Add(b);
            return b;
        }

        /// <summary>
        /// The old page's controls are disposed, not just removed, so their window handles are
        /// freed; disposing a control also takes it out of its panel.
        /// </summary>
        private void Temizle()
        {
            while (sayfa.Controls.Count > 0) sayfa.Controls[0].Dispose();
            while (alt.Controls.Count > 0) alt.Controls[0].Dispose();
        }

        /// <summary>
        /// A single-column table filling the page panel; rows are appended only through Satir.
        /// </summary>
        private TableLayoutPanel Sutun()
        {
            TableLayoutPanel tablo = new TableLayoutPanel();
            tablo.Dock = DockStyle.Fill;
            tablo.ColumnCount = 1;
            tablo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            sayfa.Controls.Add(tablo);
            return tablo;
        }

        /// <summary>
        /// Adds a row style, then places the control in the row whose index is the new style count
        /// minus one, so the third call puts its control in row 2; the top margin sets the gap
        /// above it.
        /// </summary>
        private void Satir(TableLayoutPanel t, Control c, SizeType tur, float yuk, int bosluk)
        {
            c.Margin = new Padding(0, bosluk, 0, 0);
            t.RowStyles.Add(new RowStyle(tur, yuk));
            t.Controls.Add(c, 0, t.RowStyles.Count - 1);
        }

        // --- Sayfa 1: Hoş geldin + lisans ---------------------------------

        private const string Kosullar =
@"PDF-Türk – Lisans ve kullanım bilgisi

PDF-Türk © 2026 Ali Örnekoğlu. Tüm hakları saklıdır.

1. Lisans: PDF-Türk ticari bir yazılımdır. Kurup kullanarak, program klasöründeki LISANS.txt dosyasındaki Son Kullanıcı Lisans Sözleşmesini kabul edersiniz. Okuma, arama, işaretleme, form doldurma ve yazdırma ücretsiz sürümde süresiz kullanılabilir; sayfa düzenleme, numaralandırma, metin dışa aktarma gibi Pro özellikleri için lisans gerekir ve 14 gün ücretsiz denenebilir.

2. Kopyalama: Yazılımın kendisi ve lisans anahtarı, sözleşmede izin verilmedikçe çoğaltılıp başkalarına verilemez, satılamaz ve internette paylaşılamaz.

3. Gizlilik: Program bilgisayarınızda çalışır; belgeleriniz hiçbir sunucuya gönderilmez. Güncelleme denetimi ve Pro lisans etkinleştirme için yalnız guncelleme.example adresine bağlanılır (ayrıntılar: yasal\GIZLILIK-VE-KVKK.txt). Güncelleme denetimi Yardım menüsünden kapatılabilir. Eklediğiniz işaretlere yazar olarak Windows kullanıcı adınız yazılır.

4. Garanti ve sorumluluk: Tüketici olarak kanuni haklarınız saklıdır. Önemli belgelerinizin yedeğini almanız önerilir. Güncellemeler dijital olarak imzalıdır; imzası doğrulanamayan güncelleme kurulmaz.

5. Marka: “PDF-Türk” adı ve logosu Ali Örnekoğlu'na aittir.

6. PDF-Türk açık kaynak bileşenler içerir (PDFium, qpdf, Qt/PySide6, Python ve diğerleri). Bileşenlerin lisansları program klasöründeki yasal klasöründe ve programda Yardım › Lisans ve yasal bilgiler penceresindedir.";

        private void SayfaBaslangic()
        {
            Temizle();
            TableLayoutPanel t = Sutun();

            Satir(t, Baslik("PDF-Türk " + Kurucu.Surum + " kurulumu"), SizeType.AutoSize, 0, 0);
            string a = "PDF-Türk yalnız sizin kullanıcı hesabınıza kurulur; yönetici izni gerekmez.";
            if (varolan)
                a = "Bilgisayarınızdaki PDF-Türk bu sürümle güncellenecek. Ayarlarınız korunur. " + a;
            Satir(t, Paragraf(a), SizeType.AutoSize, 0, 6);

            TextBox kosul = new TextBox();
            kosul.Multiline = true;
            kosul.ReadOnly = true;
            kosul.ScrollBars = ScrollBars.Vertical;
            kosul.BackColor = Color.White;
            kosul.Text = Kosullar;
            kosul.Dock = DockStyle.Fill;
            kosul.TabStop = false;
            // Percent 100 gives the license box all the height the auto-sized rows leave free.
            Satir(t, kosul, SizeType.Percent, 100, 10);

            CheckBox kabul = new CheckBox();
            kabul.Text = "Lisans ve kullanım bilgisini okudum.";
            kabul.AutoSize = true;
            Satir(t, kabul, SizeType.AutoSize, 0, 8);

            TableLayoutPanel klasorSatiri = new TableLayoutPanel();
            klasorSatiri.ColumnCount = 3;
            klasorSatiri.AutoSize = true;
            klasorSatiri.Dock = DockStyle.Fill;
            klasorSatiri.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            klasorSatiri.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            klasorSatiri.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            Label kEtiket = new Label();
            kEtiket.Text = "Klasör:";
            kEtiket.AutoSize = true;
            kEtiket.Anchor = AnchorStyles.Left;
            TextBox alan = new TextBox();
            alan.Text = klasor;
            alan.Dock = DockStyle.Fill;
            // Every change, whether typed or set by the folder dialog, is copied into klasor.
            alan.TextChanged += delegate { klasor = alan.Text; };
            Button degistir = new Button();
            degistir.Text = "Değiştir …";
            degistir.AutoSize = true;
            degistir.Click += delegate
            {
                using (FolderBrowserDialog d = new FolderBrowserDialog())
                {
                    d.Description = "Kurulum klasörü (PDF-Türk içinde kendi alt klasörünü oluşturur)";
                    // The dialog opens at the typed folder if it exists, otherwise at the default
                    // one.
                    d.SelectedPath = Directory.Exists(alan.Text) ? alan.Text : Kurucu.VarsayilanKlasor();
                    // The text box receives Kurucu.HedefKlasor's result for the picked folder, not
                    // the picked folder itself.
                    if (d.ShowDialog(this) == DialogResult.OK)
                        alan.Text = Kurucu.HedefKlasor(d.SelectedPath);
                }
            };
            klasorSatiri.Controls.Add(kEtiket, 0, 0);
            klasorSatiri.Controls.Add(alan, 1, 0);
            klasorSatiri.Controls.Add(degistir, 2, 0);
            Satir(t, klasorSatiri, SizeType.AutoSize, 0, 10);

            CheckBox mk = new CheckBox();
            mk.Text = "Masaüstüne kısayol koy";
            mk.AutoSize = true;
            mk.Checked = masaustu;
            mk.CheckedChanged += delegate { masaustu = mk.Checked; };
            Satir(t, mk, SizeType.AutoSize, 0, 6);

            CheckBox pk = new CheckBox();
            pk.Text = "PDF dosyalarını PDF-Türk ile açılabilir yap (PDF-Türk simgesi)";
            pk.AutoSize = true;
            pk.Checked = pdfKaydi;
            pk.CheckedChanged += delegate { pdfKaydi = pk.Checked; };
            Satir(t, pk, SizeType.AutoSize, 0, 2);

            // Created first, so the right-to-left flow places it to the right of the install
            // button.
            Dugme("Vazgeç", delegate { Close(); }, false);
            Button kur = Dugme(varolan ? "Güncelle" : "Kur", delegate { SayfaIs(); }, true);
            // The install button stays disabled until the acceptance box is checked, and it
            // follows the box in both directions; as AcceptButton, Enter can trigger it only while
            // it is enabled.
            kur.Enabled = false;
            kabul.CheckedChanged += delegate { kur.Enabled = kabul.Checked; };
            AcceptButton = kur;
        }

        // --- Sayfa 2: Kopyalama çubuğu ------------------------------------

        private void SayfaIs()
        {
            // Also the target of Yeniden dene after a failure, so it must rebuild the whole page
            // each time.
            Temizle();
            TableLayoutPanel t = Sutun();

            Satir(t, Baslik("PDF-Türk kuruluyor …"), SizeType.AutoSize, 0, 0);
            Label durum = Paragraf("Hazırlanıyor …");
            Satir(t, durum, SizeType.AutoSize, 0, 20);

            ProgressBar cubuk = new ProgressBar();
            // A maximum of 1000 maps the callback fraction to tenths of a percent; 0.4567 becomes
            // 456.
            cubuk.Maximum = 1000;
            cubuk.Dock = DockStyle.Top;
            cubuk.Height = 22;
            Satir(t, cubuk, SizeType.AutoSize, 0, 8);

            // Set before the thread starts so that no close request slips in during the run.
            calisiyor = true;
            // Options are copied into locals so the worker uses the values current at start and
            // doesn't read the fields from its own thread.
            string hedef = klasor;
            bool mk = masaustu, pk = pdfKaydi;

            Thread isci = new Thread(delegate()
            {
                try
                {
                    // The progress callback runs on the worker thread, so each update is posted to
                    // the UI thread with BeginInvoke; the last argument is fixed at true here,
                    // unlike silent mode.
                    sonucKlasor = Kurucu.Kur(hedef, mk, pk,
                        delegate(double f, string m)
                        {
                            BeginInvoke((MethodInvoker)delegate
                            {
                                // The fraction must stay between 0 and 1, since ProgressBar.Value
                                // throws outside 0 to Maximum.
                                cubuk.Value = (int)(f * 1000);
                                durum.Text = m;
                            });
                        },
                        true);
                }
                catch (Durdur ex) { hata = ex.Message; }
                catch (Exception ex)
                {
                    // Other exceptions are logged in full, and the shown message adds
                    // Kurucu.Gunluk after the "Günlük" label.
                    Kurucu.Yaz("HATA: " + ex);
                    hata = "Kurulum tamamlanamadı: " + ex.Message + "\r\n\r\nGünlük: " + Kurucu.Gunluk;
                }
                // Reached on success and failure alike; calisiyor is cleared on the UI thread
                // before the result page is built, so closing works again.
                BeginInvoke((MethodInvoker)delegate
                {
                    calisiyor = false;
                    SayfaSon();
                });
            });
            // A background thread does not keep the process alive on its own.
            isci.IsBackground = true;
            isci.Start();
        }

        // --- Sayfa 3: Sonuç -----------------------------------------------

        private void SayfaSon()
        {
            // Shows the error page when the worker set hata; otherwise it shows the success page.
            Temizle();
            TableLayoutPanel t = Sutun();

            if (hata != null)
            {
                Satir(t, Baslik("Kurulum tamamlanamadı"), SizeType.AutoSize, 0, 0);
                Satir(t, Paragraf(hata), SizeType.AutoSize, 0, 12);
                // Cleared after display so a retry starts without the previous error.
                hata = null;
                Dugme("Kapat", delegate { bitti = true; Close(); }, false);
                Dugme("Yeniden dene", delegate { SayfaIs(); }, true);
                return;
            }

            Satir(t, Baslik("PDF-Türk kuruldu"), SizeType.AutoSize, 0, 0);
            // The desktop wording depends on masaustu as chosen on the first page.
            Satir(t, Paragraf(
                "Program klasörü: " + sonucKlasor + "\r\n\r\n" +
                "PDF-Türk'ü Başlat menüsünde" + (masaustu ? " ve masaüstünde" : "") +
                " bulabilirsiniz. Yeni sürümler kendiliğinden indirilip program kapanırken kurulur.\r\n\r\n" +
                "PDF dosyalarının her zaman PDF-Türk ile açılması için Windows'ta bir kez varsayılan uygulama seçmeniz gerekir (Windows bunu yalnız kullanıcıya bırakır)."),
                SizeType.AutoSize, 0, 12);

            LinkLabel ayar = new LinkLabel();
            ayar.Text = "Varsayılan uygulamalar ayarını aç";
            ayar.AutoSize = true;
            ayar.LinkColor = Turkuaz;
            ayar.LinkClicked += delegate
            {
                // A failure to open the settings URI is ignored.
                try { System.Diagnostics.Process.Start("ms-settings:defaultapps"); }
                catch { }
            };
            Satir(t, ayar, SizeType.AutoSize, 0, 6);

            CheckBox baslat = new CheckBox();
            baslat.Text = "PDF-Türk'ü şimdi başlat";
            baslat.AutoSize = true;
            baslat.Checked = true;
            Satir(t, baslat, SizeType.AutoSize, 0, 14);

            Button bitir = Dugme("Bitir", delegate
            {
                if (baslat.Checked)
                {
                    // A launch failure is only logged; the window still closes.
                    try { Kurucu.Baslat(sonucKlasor); }
                    catch (Exception ex) { Kurucu.Yaz("Başlatma: " + ex.Message); }
                }
                bitti = true;
                Close();
            }, true);
            AcceptButton = bitir;
        }
    }
}

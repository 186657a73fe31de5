/*
 * A panel where the user picks stored accounts by index, previews them and writes them to a file
 * chosen in a save dialog. AddExportAccount and RemoveExportAccount keep the list of selected
 * indices into the account manager's Accounts. They refill the preview labels for a single
 * selection and blank them for several. Lock, the locked check box and each account's own Locked
 * flag decide whether the preview shows real text or masked text. The export button's mouse-up
 * handler copies or masks each selected account and passes the set to the manager's Export. Hover
 * handlers feed InfoText, the help line at the top.
 */
namespace Selnodor.TangoDropBox {
          using System;
          using System.Drawing;
          using System.Collections;
          using System.ComponentModel;
          using System.Windows.Forms;
          using System.IO;
          using System.Threading;
          using Selnodor;

          public class ExportView : System.Windows.Forms.UserControl {
            private System.ComponentModel.Container components;
            private System.Windows.Forms.Label topLineLabel;
            private System.Windows.Forms.Label bottomLineLabel;
            private System.Windows.Forms.Label lockedLabel;
            private System.Windows.Forms.Label folderPathLabel;
            private System.Windows.Forms.Label addressLabel;
            private System.Windows.Forms.Label nickLabel;
            private Label InfoLabel;
            private System.Windows.Forms.PictureBox LogoPictureBox;
            private TangoNotifyForm mainForm;
            private TangoDropBoxAccountManager accountManager;
            private TangoAccountDialog accountsDialog;
            /// <summary>
            /// Used only by DrawBorder to paint the one-pixel outline in OnPaint.
            /// </summary>
            private Pen borderPen = new Pen(new SolidBrush(Color.Black),1);
            /// <summary>
            /// Holds boxed int indices into accountManager.Accounts, in the order added; nothing
            /// stops the same index being added twice.
            /// </summary>
            private ArrayList exportingAccounts = new ArrayList();
            private System.Windows.Forms.Label NicknameLabel;
            private System.Windows.Forms.Label ServerLabel;
            private System.Windows.Forms.Label userLabel;
            private System.Windows.Forms.Label portCaptionLabel;
            private System.Windows.Forms.Label passLabel;
            private System.Windows.Forms.Label UsernameLabel;
            private System.Windows.Forms.Label PasswordLabel;
            private System.Windows.Forms.Label PortLabel;
            private System.Windows.Forms.Label FolderLabel;
            /// <summary>
            /// normalFont and hiddenFont are swapped onto the Server, Username, Port and Folder
            /// labels by Lock; hiddenFont matches the font the designer gives PasswordLabel.
            /// </summary>
            private Font normalFont = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(0)));
            private Font hiddenFont = new Font("Wingdings", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 	((System.Byte)(2)));
            private TangoExportButton exportButton;
            private ExportDropDown NicknameDropDown;
            private CheckBox lockedCheckBox;
            public ExportView() {
              InitializeComponent();
              // User painting with double buffering plus ResizeRedraw makes OnPaint run again on
              // each resize, so the border drawn there follows the new size.
              SetStyle(
                ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.DoubleBuffer
                , true);
              // Set after InitializeComponent because the InfoText setter writes to InfoLabel,
              // which exists only from then on.
              InfoText = "This section will display information based on where the mouse pointer is located.";

              // Hiding the view turns the export button off without clearing the selection, so it
              // stays off until the next add or remove sets Active again.
              VisibleChanged += new EventHandler(ExportView_VisibleChanged);
            }

            /// <summary>
            /// The count is checked after adding, so the first index shows full details and any
            /// later one switches to "Multiple...". For example, adding 3 shows account 3, then
            /// adding 5 shows "Multiple..." and sets Multi.
            /// </summary>
            public void AddExportAccount(int index) {
              exportingAccounts.Add(index);

              if(exportingAccounts.Count == 1) {
                TangoDropBoxAccount current = (TangoDropBoxAccount)accountManager.Accounts[index];
                NicknameLabel.Text = current.Nickname;
                ServerLabel.Text = current.Address;
                UsernameLabel.Text = current.Username;
                string pw = "";
                // The password is never shown: one "l" per character is drawn in the designer's
                // Wingdings font on PasswordLabel, which Lock never changes.
                if(current.Password != null) { for(int i=0;i<current.Password.Length;i++) { pw+="l"; } }
                PasswordLabel.Text = pw;

                PortLabel.Text = current.Port;
                FolderLabel.Text = current.Folder;

                // Masks when either the account itself is locked or the check box is ticked, which
                // is its starting state.
                Lock(current.Locked || lockedCheckBox.Checked);
              }
              else {
                NicknameLabel.Text = "Multiple...";
                ServerLabel.Text = "";
                UsernameLabel.Text = "";
                PasswordLabel.Text = "";
                PortLabel.Text = "";
                FolderLabel.Text = "";
              }

              exportButton.Active = true;
              exportButton.Multi = exportingAccounts.Count > 1;
            }

            /// <summary>
            /// Same fill as the single-account branch of AddExportAccount. It is used when a
            /// removal leaves exactly one selected account.
            /// </summary>
            private void FillBoxes(TangoDropBoxAccount account) {
                NicknameLabel.Text = account.Nickname;
                ServerLabel.Text = account.Address;
                UsernameLabel.Text = account.Username;
                string pw = "";
                if(account.Password != null) { for(int i=0;i<account.Password.Length;i++) { pw+="l"; } }
                PasswordLabel.Text = pw;

                PortLabel.Text = account.Port;
                FolderLabel.Text = account.Folder;

                Lock(account.Locked || lockedCheckBox.Checked);
            }

            /// <summary>
            /// Locking replaces the current label text with masks of the same length, so the real
            /// values are lost from the labels. Unlocking only restores the fonts, so callers must
            /// write the real text back afterwards, as lockedCheckBox_CheckedChanged does.
            /// </summary>
            public void Lock(bool locked) {
              if(locked) {
                ServerLabel.Font = hiddenFont;
                ServerLabel.Text = MakeDots(ServerLabel.Text);
                UsernameLabel.Font = hiddenFont;
                UsernameLabel.Text = MakeDots(UsernameLabel.Text);
                PortLabel.Font = hiddenFont;
                PortLabel.Text = MakeDots(PortLabel.Text);
                FolderLabel.Font = hiddenFont;
                FolderLabel.Text = MakeDots(FolderLabel.Text);
              }
              else {
                ServerLabel.Font = normalFont;
                UsernameLabel.Font = normalFont;
                PortLabel.Font = normalFont;
                FolderLabel.Font = normalFont;
              }
            }

            /// <summary>
            /// Returns one "l" per input character, for example "ftp" gives "lll". It expects a
            /// non-null string.
            /// </summary>
            private string MakeDots(string s) {
              string dots = "";
              for(int i=0;i<s.Length;i++) {
                dots+="l";
              }
              return dots;
            }

            /// <summary>
            /// ArrayList.Remove drops the first equal boxed value and does nothing if the index is
            /// absent. Going from two accounts to one refills the labels from the remaining index;
            /// for example, removing 5 from [3, 5] shows account 3 again.
            /// </summary>
            public void RemoveExportAccount(int index) {
              exportingAccounts.Remove(index);
              if(exportingAccounts.Count==0) {
                ClearLabels();
              }
              if(exportingAccounts.Count==1) {
                exportButton.Multi = false; 
                FillBoxes((TangoDropBoxAccount)accountManager.Accounts[(int)exportingAccounts[0]]); 
              }
              exportButton.Active = exportingAccounts.Count>0;
            }

            public void ClearLabels() {
              NicknameLabel.Text = string.Empty ;
              ServerLabel.Text = string.Empty ;
              UsernameLabel.Text = string.Empty ;
              PasswordLabel.Text = string.Empty ;
              PortLabel.Text = string.Empty ;
              FolderLabel.Text = string.Empty ;
              // This is set before the list is cleared. When one account is still selected, the
              // CheckedChanged handler runs while it can still see that account and may mask the
              // labels first.
              lockedCheckBox.Checked = true;

              exportingAccounts.Clear();
              exportButton.Active = false;
            }

            public TangoNotifyForm MainForm {
              get { return this.mainForm; }
              set { this.mainForm = value; }
            }

            public TangoDropBoxAccountManager AccountManager {
              get { return this.accountManager; }
              set { accountManager = value; }
            }

            public TangoAccountDialog AccountDialog {
              get { return this.accountsDialog; }
              set { this.accountsDialog = value; }
            }

            protected override void OnPaint(PaintEventArgs e) {
              base.OnPaint (e);
              DrawBorder(e.Graphics);
            }

            private void DrawBorder(Graphics g) {
              // DrawRectangle with a one-pixel pen covers width+1 by height+1 pixels. Shrinking by
              // one keeps the right and bottom edges inside the client area; for example, 522x426
              // draws from (0,0) to (521,425).
              Size s = new Size(ClientRectangle.Width-1,ClientRectangle.Height-1);
              Rectangle rect = new Rectangle(this.ClientRectangle.Location, s);
              g.DrawRectangle(borderPen, rect);
            }

            /// 
            /// Clean up any resources being used.
            /// 
            protected override void Dispose(bool disposing) {
              if(disposing) {
                if (components != null) {
                  components.Dispose();
                }
              }
              base.Dispose(disposing);
            }

            /// 
            /// Required method for Designer support - do not modify
            /// the contents of this method with the code editor.
            /// 
            private void InitializeComponent() {
              System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExportView));
              this.folderPathLabel = new System.Windows.Forms.Label();
              this.portCaptionLabel = new System.Windows.Forms.Label();
              this.passLabel = new System.Windows.Forms.Label();
              this.userLabel = new System.Windows.Forms.Label();
              this.addressLabel = new System.Windows.Forms.Label();
              this.nickLabel = new System.Windows.Forms.Label();
              this.InfoLabel = new System.Windows.Forms.Label();
              this.LogoPictureBox = new System.Windows.Forms.PictureBox();
              this.topLineLabel = new System.Windows.Forms.Label();
              this.bottomLineLabel = new System.Windows.Forms.Label();
              this.lockedLabel = new System.Windows.Forms.Label();
              this.NicknameLabel = new System.Windows.Forms.Label();
              this.ServerLabel = new System.Windows.Forms.Label();
              this.UsernameLabel = new System.Windows.Forms.Label();
              this.PasswordLabel = new System.Windows.Forms.Label();
              this.PortLabel = new System.Windows.Forms.Label();
              this.FolderLabel = new System.Windows.Forms.Label();
              this.lockedCheckBox = new System.Windows.Forms.CheckBox();
              this.exportButton = new TangoExportButton();
              this.SuspendLayout();
              // 
              // folderPathLabel
              // 
              this.folderPathLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
              this.folderPathLabel.BackColor = System.Drawing.Color.Transparent;
              this.folderPathLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
              this.folderPathLabel.ForeColor = System.Drawing.Color.Gray;
              this.folderPathLabel.Location = new System.Drawing.Point(32, 230);
              this.folderPathLabel.Name = "folderPathLabel";
              this.folderPathLabel.Size = new System.Drawing.Size(100, 20);
              this.folderPathLabel.TabIndex = 52;
              this.folderPathLabel.Text = "Folder Path:";
              this.folderPathLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
              this.folderPathLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.userLabel_MouseMove);
              this.folderPathLabel.MouseLeave += new System.EventHandler(this.userLabel_MouseLeave);
              // 
              // portCaptionLabel
              // 
              this.portCaptionLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
              this.portCaptionLabel.BackColor = System.Drawing.Color.Transparent;
              this.portCaptionLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
              this.portCaptionLabel.ForeColor = System.Drawing.Color.Gray;
              this.portCaptionLabel.Location = new System.Drawing.Point(32, 206);
              this.portCaptionLabel.Name = "portCaptionLabel";
              this.portCaptionLabel.Size = new System.Drawing.Size(100, 20);
              this.portCaptionLabel.TabIndex = 45;
              this.portCaptionLabel.Text = "Port:";
              this.portCaptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
              this.portCaptionLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.userLabel_MouseMove);
              this.portCaptionLabel.MouseLeave += new System.EventHandler(this.userLabel_MouseLeave);
              // 
              // passLabel
              // 
              this.passLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
              this.passLabel.BackColor = System.Drawing.Color.Transparent;
              this.passLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
              this.passLabel.ForeColor = System.Drawing.Color.Gray;
              this.passLabel.Location = new System.Drawing.Point(32, 182);
              this.passLabel.Name = "passLabel";
              this.passLabel.Size = new System.Drawing.Size(100, 20);
              this.passLabel.TabIndex = 44;
              this.passLabel.Text = "Password:";
              this.passLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
              this.passLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.userLabel_MouseMove);
              this.passLabel.MouseLeave += new System.EventHandler(this.userLabel_MouseLeave);
              //
              // userLabel
              //
              this.userLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
              this.userLabel.BackColor = System.Drawing.Color.Transparent;
              this.userLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
              this.userLabel.ForeColor = System.Drawing.Color.Gray;
              this.userLabel.Location = new System.Drawing.Point(32, 158);
              this.userLabel.Name = "userLabel";
              this.userLabel.Size = new System.Drawing.Size(100, 20);
              this.userLabel.TabIndex = 43;
              this.userLabel.Text = "User Name:";
              this.userLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
              this.userLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.userLabel_MouseMove);
              this.userLabel.MouseLeave += new System.EventHandler(this.userLabel_MouseLeave);
              // 
              // addressLabel
              // 
              this.addressLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
              this.addressLabel.BackColor = System.Drawing.Color.Transparent;
              this.addressLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
              this.addressLabel.ForeColor = System.Drawing.Color.Gray;
              this.addressLabel.Location = new System.Drawing.Point(20, 134);
              this.addressLabel.Name = "addressLabel";
              this.addressLabel.Size = new System.Drawing.Size(112, 20);
              this.addressLabel.TabIndex = 42;
              this.addressLabel.Text = "Server Address:";
              this.addressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
              this.addressLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.userLabel_MouseMove);
              this.addressLabel.MouseLeave += new System.EventHandler(this.userLabel_MouseLeave);
              // 
              // nickLabel
              // 
              this.nickLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
              this.nickLabel.BackColor = System.Drawing.Color.Transparent;
              this.nickLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
              this.nickLabel.ForeColor = System.Drawing.Color.Gray;
              this.nickLabel.Location = new System.Drawing.Point(-4, 110);
              this.nickLabel.Name = "nickLabel";
              this.nickLabel.Size = new System.Drawing.Size(136, 20);
              this.nickLabel.TabIndex = 40;
              this.nickLabel.Text = "Account Nickname:";
              this.nickLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
              this.nickLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.userLabel_MouseMove);
              this.nickLabel.MouseLeave += new System.EventHandler(this.userLabel_MouseLeave);
              // 
              // InfoLabel
              // 
              this.InfoLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
              this.InfoLabel.BackColor = System.Drawing.Color.Transparent;
              this.InfoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
              this.InfoLabel.Location = new System.Drawing.Point(12, 12);
              this.InfoLabel.Name = "InfoLabel";
              this.InfoLabel.Size = new System.Drawing.Size(384, 64);
              this.InfoLabel.TabIndex = 63;
              this.InfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
              // 
              // LogoPictureBox
              // 
              this.LogoPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
              this.LogoPictureBox.BackColor = System.Drawing.Color.Transparent;
              this.LogoPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("LogoPictureBox.Image")));
              this.LogoPictureBox.Location = new System.Drawing.Point(424, 8);
              this.LogoPictureBox.Name = "LogoPictureBox";
              this.LogoPictureBox.Size = new System.Drawing.Size(76, 70);
              this.LogoPictureBox.TabIndex = 64;
              this.LogoPictureBox.TabStop = false;
              // 
              // topLineLabel
              // 
              this.topLineLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
              this.topLineLabel.BackColor = System.Drawing.Color.Gray;
              this.topLineLabel.Location = new System.Drawing.Point(-6, 86);
              this.topLineLabel.Name = "topLineLabel";
              this.topLineLabel.Size = new System.Drawing.Size(598, 1);
              this.topLineLabel.TabIndex = 71;
              // 
              // bottomLineLabel
              // 
              this.bottomLineLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.bottomLineLabel.BackColor = System.Drawing.Color.Gray;
              this.bottomLineLabel.Location = new System.Drawing.Point(-6, 304);
              this.bottomLineLabel.Name = "bottomLineLabel";
              this.bottomLineLabel.Size = new System.Drawing.Size(598, 1);
              this.bottomLineLabel.TabIndex = 72;
              // 
              // lockedLabel
              // 
              this.lockedLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
              this.lockedLabel.BackColor = System.Drawing.Color.Transparent;
              this.lockedLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
              this.lockedLabel.ForeColor = System.Drawing.Color.Gray;
              this.lockedLabel.Location = new System.Drawing.Point(56, 264);
              this.lockedLabel.Name = "lockedLabel";
              this.lockedLabel.Size = new System.Drawing.Size(76, 20);
              this.lockedLabel.TabIndex = 73;
              this.lockedLabel.Text = "Locked:";
              this.lockedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
              this.lockedLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lockedCheckBox_MouseMove);
              this.lockedLabel.MouseLeave += new System.EventHandler(this.lockedCheckBox_MouseLeave);
              // 
              // NicknameLabel
              // 
              this.NicknameLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
              this.NicknameLabel.BackColor = System.Drawing.Color.Transparent;
              this.NicknameLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
              this.NicknameLabel.ForeColor = System.Drawing.Color.Gray;
              this.NicknameLabel.Location = new System.Drawing.Point(144, 109);
              this.NicknameLabel.Name = "NicknameLabel";
              this.NicknameLabel.Size = new System.Drawing.Size(244, 22);
              this.NicknameLabel.TabIndex = 74;
              this.NicknameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
              this.NicknameLabel.Click += new System.EventHandler(this.NicknameLabel_Click);
              this.NicknameLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.userLabel_MouseMove);
              this.NicknameLabel.MouseLeave += new System.EventHandler(this.userLabel_MouseLeave);
              // 
              // ServerLabel
              // 
              this.ServerLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
              this.ServerLabel.BackColor = System.Drawing.Color.Transparent;
              this.ServerLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
              this.ServerLabel.ForeColor = System.Drawing.Color.Gray;
              this.ServerLabel.Location = new System.Drawing.Point(144, 134);
              this.ServerLabel.Name = "ServerLabel";
              this.ServerLabel.Size = new System.Drawing.Size(244, 22);
              this.ServerLabel.TabIndex = 75;
              this.ServerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
              this.ServerLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.userLabel_MouseMove);
              this.ServerLabel.MouseLeave += new System.EventHandler(this.userLabel_MouseLeave);
              // 
              // UsernameLabel
              // 
              this.UsernameLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
              this.UsernameLabel.BackColor = System.Drawing.Color.Transparent;
              this.UsernameLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
              this.UsernameLabel.ForeColor = System.Drawing.Color.Gray;
              this.UsernameLabel.Location = new System.Drawing.Point(144, 158);
              this.UsernameLabel.Name = "UsernameLabel";
              this.UsernameLabel.Size = new System.Drawing.Size(244, 22);
              this.UsernameLabel.TabIndex = 76;
              this.UsernameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
              this.UsernameLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.userLabel_MouseMove);
              this.UsernameLabel.MouseLeave += new System.EventHandler(this.userLabel_MouseLeave);
              // 
              // PasswordLabel
              // 
              this.PasswordLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
              this.PasswordLabel.BackColor = System.Drawing.Color.Transparent;
              this.PasswordLabel.Font = new System.Drawing.Font("Wingdings", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(2)));
              this.PasswordLabel.ForeColor = System.Drawing.Color.Gray;
              this.PasswordLabel.Location = new System.Drawing.Point(144, 182);
              this.PasswordLabel.Name = "PasswordLabel";
              this.PasswordLabel.Size = new System.Drawing.Size(244, 22);
              this.PasswordLabel.TabIndex = 96;
              this.PasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
              this.PasswordLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.userLabel_MouseMove);
              this.PasswordLabel.MouseLeave += new System.EventHandler(this.userLabel_MouseLeave);
              // 
              // PortLabel
              // 
              this.PortLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
              this.PortLabel.BackColor = System.Drawing.Color.Transparent;
              this.PortLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
              this.PortLabel.ForeColor = System.Drawing.Color.Gray;
              this.PortLabel.Location = new System.Drawing.Point(144, 206);
              this.PortLabel.Name = "PortLabel";
              this.PortLabel.Size = new System.Drawing.Size(244, 22);
              this.PortLabel.TabIndex = 95;
              this.PortLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
              this.PortLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.userLabel_MouseMove);
              this.PortLabel.MouseLeave += new System.EventHandler(this.userLabel_MouseLeave);
              // 
              // FolderLabel
              // 
              this.FolderLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
              this.FolderLabel.BackColor = System.Drawing.Color.Transparent;
              this.FolderLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
              this.FolderLabel.ForeColor = System.Drawing.Color.Gray;
              this.FolderLabel.Location = new System.Drawing.Point(144, 230);
              this.FolderLabel.Name = "FolderLabel";
              this.FolderLabel.Size = new System.Drawing.Size(244, 22);
              this.FolderLabel.TabIndex = 94;
              this.FolderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
              this.FolderLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.userLabel_MouseMove);
              this.FolderLabel.MouseLeave += new System.EventHandler(this.userLabel_MouseLeave);
              // 
              // lockedCheckBox
              // 
              this.lockedCheckBox.Anchor = System.Windows.Forms.AnchorStyles.None;
              this.lockedCheckBox.BackColor = System.Drawing.SystemColors.Control;
              this.lockedCheckBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lockedCheckBox.BackgroundImage")));
              this.lockedCheckBox.Checked = true;
              this.lockedCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
              this.lockedCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
              this.lockedCheckBox.Location = new System.Drawing.Point(144, 268);
              this.lockedCheckBox.Name = "lockedCheckBox";
              this.lockedCheckBox.Size = new System.Drawing.Size(14, 16);
              this.lockedCheckBox.TabIndex = 82;
              this.lockedCheckBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lockedCheckBox_MouseMove);
              this.lockedCheckBox.MouseLeave += new System.EventHandler(this.lockedCheckBox_MouseLeave);
              this.lockedCheckBox.CheckedChanged += new System.EventHandler(this.lockedCheckBox_CheckedChanged);
              // 
              // exportButton
              // 
              this.exportButton.Active = false;
              this.exportButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.exportButton.BackColor = System.Drawing.Color.Transparent;
              this.exportButton.Location = new System.Drawing.Point(42, 332);
              this.exportButton.Multi = false;
              this.exportButton.Name = "exportButton";
              this.exportButton.Size = new System.Drawing.Size(440, 67);
              this.exportButton.TabIndex = 97;
              this.exportButton.Title = "This button will be active when you select accounts to export";
              this.exportButton.Load += new System.EventHandler(this.exportButton_Load);
              this.exportButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.exportButton_MouseUp);
              this.exportButton.MouseEnter += new System.EventHandler(this.exportButton_MouseEnter);
              this.exportButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.exportButton_MouseMove);
              this.exportButton.MouseLeave += new System.EventHandler(this.exportButton_MouseLeave);
              // 
              // ExportView
              // 
              this.BackColor = System.Drawing.SystemColors.Control;
              this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
              this.Controls.Add(this.NicknameLabel);
              this.Controls.Add(this.exportButton);
              this.Controls.Add(this.lockedCheckBox);
              this.Controls.Add(this.FolderLabel);
              this.Controls.Add(this.PortLabel);
              this.Controls.Add(this.PasswordLabel);
              this.Controls.Add(this.UsernameLabel);
              this.Controls.Add(this.ServerLabel);
              this.Controls.Add(this.lockedLabel);
              this.Controls.Add(this.bottomLineLabel);
              this.Controls.Add(this.topLineLabel);
              this.Controls.Add(this.LogoPictureBox);
              this.Controls.Add(this.InfoLabel);
              this.Controls.Add(this.folderPathLabel);
              this.Controls.Add(this.portCaptionLabel);
              this.Controls.Add(this.passLabel);
              this.Controls.Add(this.userLabel);
              this.Controls.Add(this.addressLabel);
              this.Controls.Add(this.nickLabel);
              this.Name = "ExportView";
              this.Size = new System.Drawing.Size(522, 426);
              this.ResumeLayout(false);

            }
            private void NicknameLabel_Click(object sender, EventArgs e) {
            }

            private void exportButton_Load(object sender, EventArgs e) {
            
            }

            /// <summary>
            /// Non-Pro users get the upgrade dialog, and the rest of the path is skipped. Nothing
            /// is exported while the button is inactive or if the save dialog is cancelled.
            /// </summary>
            private void exportButton_MouseUp(object sender, MouseEventArgs e) {
              if (Registrar.IsPro) {
                if(exportButton.Active) {
                  SaveFileDialog sfd = new SaveFileDialog();
                  sfd.AddExtension = true;
                  sfd.DefaultExt = ".dropbox";
                  sfd.Filter = "Tango DropBox Accounts(*.dropbox)|*.dropbox";
                  if(sfd.ShowDialog() == DialogResult.OK) {
                    string spath = sfd.FileName;
                    TangoDropBoxAccounts exportAccounts = new TangoDropBoxAccounts();
                    foreach(int i in exportingAccounts) {
                      TangoDropBoxAccount cur = (TangoDropBoxAccount)accountManager.Accounts[i];
                      TangoDropBoxAccount newacc = new TangoDropBoxAccount();
                      // Either lock source produces a new account with Locked set and the six
                      // shown fields copied. The check box applies to every selected account in
                      // the export, not just the one previewed.
                      if(lockedCheckBox.Checked || cur.Locked) {
                        newacc.Locked = true;
                        newacc.Nickname=cur.Nickname;
                        newacc.Address=cur.Address;
                        newacc.Username=cur.Username;
                        newacc.Password=cur.Password;
                        newacc.Port=cur.Port;
                        newacc.Folder=cur.Folder;
                      }
                      else {
                        // The unlocked branch hands the manager's own account object to the export
                        // set rather than a copy.
                        newacc = cur;
                      }
                      exportAccounts.AddAccount(newacc);
                    }
                    accountManager.Export(exportAccounts, spath);
                  }
                }
              }
              else {
                mainForm.ShowUpgradeDialog();
              }
            }

            private void ExportView_VisibleChanged(object sender, EventArgs e) {
              if(!Visible) {
                exportButton.Active = false;
              }
            }

            /// <summary>
            /// This reacts only when exactly one account is selected and that account is not locked
            /// itself. A locked account stays masked whatever the box says, and a multiple
            /// selection shows nothing to mask.
            /// </summary>
            private void lockedCheckBox_CheckedChanged(object sender, EventArgs e) {
              if(exportingAccounts.Count==1) {
                TangoDropBoxAccount curAccount = (TangoDropBoxAccount)accountManager.Accounts[(int)exportingAccounts[0]];
                if(!curAccount.Locked) {
                  if(lockedCheckBox.Checked) {
                    Lock(true);
                  }
                  else {
                    // Lock(false) restores only the fonts, so every label's real text is rewritten
                    // from the account right after.
                    Lock(false);
                    NicknameLabel.Text = curAccount.Nickname;
                    ServerLabel.Text = curAccount.Address;
                    UsernameLabel.Text = curAccount.Username;
                    string pw = "";
                    if(curAccount.Password != null) { for(int i=0;i<curAccount.Password.Length;i++) { pw+="l"; } }
                    PasswordLabel.Text = pw;

                    PortLabel.Text = curAccount.Port;
                    FolderLabel.Text = curAccount.Folder;
                  }
                }
              }
            }

            /// <summary>
            /// The cursor is chosen on entry only, so it reflects Active as it was when the pointer
            /// arrived.
            /// </summary>
            private void exportButton_MouseEnter(object sender, EventArgs e) {
              if(exportButton.Active) { exportButton.Cursor = Cursors.Hand; }
              else { exportButton.Cursor = Cursors.Default; }
            }

            /// <summary>
            /// Every caption and value label shares this pair of handlers, so they all show the
            /// same help sentence.
            /// </summary>
            private void userLabel_MouseLeave(object sender, EventArgs e) {
              InfoText="";
            }

            private void userLabel_MouseMove(object sender, MouseEventArgs e) {
              InfoText="This is the account information that will be exported.";
            }
            private void lockedCheckBox_MouseLeave(object sender, EventArgs e) {
              InfoText="";
            }

            private void lockedCheckBox_MouseMove(object sender, MouseEventArgs e) {
              InfoText="Locked accounts will not display any account information when imported. All exported account information is encrypted.";
            }

            private void exportButton_MouseLeave(object sender, EventArgs e) {
              InfoText="";
            }

            private void exportButton_MouseMove(object sender, MouseEventArgs e) {
              InfoText="Click here to export selected accounts.";
            }

            /// <summary>
            /// A null or empty value blocks the calling thread for 100 ms before the label is
            /// cleared. A non-empty value is applied at once.
            /// </summary>
            public string InfoText {
              get { return InfoLabel.Text; }
              set { 
                if(value==null || value.Length==0) { Thread.Sleep(100); }
                InfoLabel.Text=value; 
              }
            }


            
          }
        }

/*
 * A settings panel that edits one FTP account at a time and forwards global display options to the
 * main form. EditAccount copies an account from the account manager into the text boxes and
 * remembers it as editingAccount, and Save validates the fields and writes them back into that
 * object before asking the manager to save. Add builds a new account from the same fields, and
 * Clear or ResetAll returns the panel to a blank new-account state. The Saved flag is cleared by
 * any edit and set after each load, add, save or reset. MainForm, AccountManager and AccountDialog
 * must be assigned through their properties before the buttons are used, because most handlers
 * call them without a null check.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	public class SettingsView : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Fonts swapped onto the address, user name, port and folder boxes by Lock: normalFont
        /// shows the text and hiddenFont masks it. Both are disposed with this control.
        /// </summary>
        private Font normalFont = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        private Font hiddenFont = new Font("Wingdings", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(2)));
        /// <summary>
        /// One-pixel black pen used by DrawBorder on every paint.
        /// </summary>
        private Pen borderPen = new Pen(new SolidBrush(Color.Black), 1);
        /// <summary>
        /// True while the fields match what was last loaded or stored. Every text change and every
        /// Save-password toggle sets it false, and load, add, save and reset set it true again.
        /// </summary>
        private bool saved = true;
		private Button browseButton;
        private Button proxyButton;
		private Button addButton;
		private Button saveButton;
		private Label opacityLabel;
		private Label sizeLabel;
		private Label opacityCaptionLabel;
		private Label sizeCaptionLabel;
		/// <summary>
		/// Also reachable through the OpacityTrackBar and SizeTrackBar properties, which
		/// InitializeComponent uses to create and configure them.
		/// </summary>
		private System.Windows.Forms.TrackBar _opacityTrackBar;
		private System.Windows.Forms.TrackBar _sizeTrackBar;
        private TextBox folder;
		private TextBox port;
		private TextBox password;
		private TextBox userName;
		private TextBox address;
		private TextBox nickName;
		private CheckBox SavePasswordCheckBox;
		private Label folderLabel;
		private Label SavePasswordLabel;
		private Label portLabel;
		private Label passwordLabel;
		private Label userNameLabel;
		private Label addressLabel;
		private Label nickLabel;
        private Label InfoLabel;
        private PictureBox LogoPictureBox;
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// These three are supplied through the MainForm, AccountManager and AccountDialog
        /// properties after construction.
        /// </summary>
        private TangoNotifyForm mainForm;
        private TangoDropBoxAccountManager accountManager;
        private TangoAccountDialog accountsDialog;
        private Label autoStartLabel;
        private Label topLineLabel;
        private Label bottomLineLabel;
        /// <summary>
        /// The account most recently loaded by EditAccount, or null after ResetAll. Save reads its
        /// nickname, so Save needs a loaded account; the Save button is enabled only from
        /// EditAccount until the next ResetAll.
        /// </summary>
        private TangoDropBoxAccount editingAccount;
        private CheckBox autoStartCheckBox;
        private CheckBox stayOnTopCheckBox;
        private Label stayOnTopLabel;
        private Label lockPositionLabel;
        private CheckBox lockPositionCheckBox;
        private Button clearButton;
        private Label secureLabel;
        private Button secureOptionsButton;
        private CheckBox secureCheckBox;
        private Label soundLabel;
        private CheckBox soundCheckBox;
        private PictureBox securityPictureBox;
        /// <summary>
        /// A single dialog instance whose Security, Protocol and Cipher values are copied into the
        /// account by both Add and Save.
        /// </summary>
        private SecureOptionsDialog secureOptionsDialog = new SecureOptionsDialog();

		/// <summary>
		/// Handlers for slider changes and field edits are attached only after InitializeComponent,
		/// so the designer's starting values (size 128, opacity 100, port "21") neither reach the
		/// main form nor mark the panel unsaved.
		/// </summary>
		public SettingsView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // User painting with double buffering and ResizeRedraw makes OnPaint run again on
            // every resize, so the border follows the new size without flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                    ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            proxyButton.Click += new EventHandler(proxyButton_Click);
            browseButton.Click += new EventHandler(browseButton_Click);
            _sizeTrackBar.ValueChanged +=new EventHandler(_sizeTrackBar_ValueChanged);
            _opacityTrackBar.ValueChanged += new EventHandler(_opacityTrackBar_ValueChanged);
            Assembly asm = Assembly.GetExecutingAssembly();
            // Replaces the designer's logo with an embedded resource picked by IS_AGILE; the name
            // must match the embedded resource exactly or the stream is null.
            if (TangoConstants.IS_AGILE)
            {
                LogoPictureBox.Image = Image.FromStream(asm.GetManifestResourceStream("Selnodor.TangoDropBox.AgilePaperLogo1.png"));
            }
            else
            {
                LogoPictureBox.Image = Image.FromStream(asm.GetManifestResourceStream("Selnodor.TangoDropBox.DropBoxIconSmall.png"));
            }
            // Every account field, including the Save-password checkbox, feeds the same handler.
            // Assignments made in code also raise these events, which is why EditAccount and
            // ResetAll set Saved back to true at their very end.
            folder.TextChanged += new EventHandler(textbox_TextChanged);
            port.TextChanged += new EventHandler(textbox_TextChanged);
            password.TextChanged += new EventHandler(textbox_TextChanged);
            userName.TextChanged += new EventHandler(textbox_TextChanged);
            address.TextChanged += new EventHandler(textbox_TextChanged);
            nickName.TextChanged += new EventHandler(textbox_TextChanged);
            SavePasswordCheckBox.CheckedChanged += new EventHandler(textbox_TextChanged);
            if (TangoConstants.IS_AGILE)
            {
                secureCheckBox.Enabled = true;
            }
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
                // The two shared fonts belong to this control; the text boxes only borrow them
                // through Lock.
                normalFont.Dispose();
                hiddenFont.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(SettingsView));
            this.proxyButton = new System.Windows.Forms.Button();
            this.OpacityTrackBar = new System.Windows.Forms.TrackBar();
            this.SizeTrackBar = new System.Windows.Forms.TrackBar();
            this.browseButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.opacityLabel = new System.Windows.Forms.Label();
            this.sizeLabel = new System.Windows.Forms.Label();
            this.opacityCaptionLabel = new System.Windows.Forms.Label();
            this.sizeCaptionLabel = new System.Windows.Forms.Label();
            this.folder = new System.Windows.Forms.TextBox();
            this.port = new System.Windows.Forms.TextBox();
            this.password = new System.Windows.Forms.TextBox();
            this.userName = new System.Windows.Forms.TextBox();
            this.address = new System.Windows.Forms.TextBox();
            this.nickName = new System.Windows.Forms.TextBox();
            this.SavePasswordCheckBox = new System.Windows.Forms.CheckBox();
            this.folderLabel = new System.Windows.Forms.Label();
            this.SavePasswordLabel = new System.Windows.Forms.Label();
            this.portLabel = new System.Windows.Forms.Label();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.userNameLabel = new System.Windows.Forms.Label();
            this.addressLabel = new System.Windows.Forms.Label();
            this.nickLabel = new System.Windows.Forms.Label();
            this.InfoLabel = new System.Windows.Forms.Label();
            this.LogoPictureBox = new System.Windows.Forms.PictureBox();
            this.autoStartCheckBox = new System.Windows.Forms.CheckBox();
            this.stayOnTopCheckBox = new System.Windows.Forms.CheckBox();
            this.lockPositionCheckBox = new System.Windows.Forms.CheckBox();
            this.autoStartLabel = new System.Windows.Forms.Label();
            this.stayOnTopLabel = new System.Windows.Forms.Label();
            this.lockPositionLabel = new System.Windows.Forms.Label();
            this.topLineLabel = new System.Windows.Forms.Label();
            this.bottomLineLabel = new System.Windows.Forms.Label();
            this.clearButton = new System.Windows.Forms.Button();
            this.secureOptionsButton = new System.Windows.Forms.Button();
            this.secureLabel = new System.Windows.Forms.Label();
            this.secureCheckBox = new System.Windows.Forms.CheckBox();
            this.soundLabel = new System.Windows.Forms.Label();
            this.soundCheckBox = new System.Windows.Forms.CheckBox();
            this.securityPictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.OpacityTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SizeTrackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // browseButton
            // 
            this.browseButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.browseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.browseButton.Location = new System.Drawing.Point(318, 230);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(58, 23);
            this.browseButton.TabIndex = 62;
            this.browseButton.Text = "Browse";
            this.browseButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.folderLabel_MouseMove);
            this.browseButton.MouseLeave += new System.EventHandler(this.folderLabel_MouseLeave);
            // 
            // proxyButton
            // 
            this.proxyButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.proxyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.proxyButton.Location = new System.Drawing.Point(434, 270);
            this.proxyButton.Name = "proxyButton";
            this.proxyButton.TabIndex = 61;
            this.proxyButton.Text = "Proxy";
            this.proxyButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.proxyButton_MouseMove);
            this.proxyButton.MouseLeave += new System.EventHandler(this.proxyButton_MouseLeave);
            // 
            // addButton
            // 
            this.addButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.addButton.Location = new System.Drawing.Point(434, 152);
            this.addButton.Name = "addButton";
            this.addButton.TabIndex = 60;
            this.addButton.Text = "Add";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            this.addButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.addButton_MouseMove);
            this.addButton.MouseLeave += new System.EventHandler(this.addButton_MouseLeave);
            // 
            // saveButton
            // 
            this.saveButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.saveButton.Enabled = false;
            this.saveButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.saveButton.Location = new System.Drawing.Point(434, 112);
            this.saveButton.Name = "saveButton";
            this.saveButton.TabIndex = 59;
            this.saveButton.Text = "Save";
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            this.saveButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.saveButton_MouseMove);
            this.saveButton.MouseLeave += new System.EventHandler(this.saveButton_MouseLeave);
            // 
            // opacityLabel
            // 
            this.opacityLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.opacityLabel.BackColor = System.Drawing.Color.Transparent;
            this.opacityLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.opacityLabel.ForeColor = System.Drawing.Color.Black;
            this.opacityLabel.Location = new System.Drawing.Point(250, 388);
            this.opacityLabel.Name = "opacityLabel";
            this.opacityLabel.Size = new System.Drawing.Size(40, 20);
            this.opacityLabel.TabIndex = 58;
            this.opacityLabel.Text = "100%";
            this.opacityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sizeLabel
            // 
            this.sizeLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.sizeLabel.BackColor = System.Drawing.Color.Transparent;
            this.sizeLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sizeLabel.ForeColor = System.Drawing.Color.Black;
            this.sizeLabel.Location = new System.Drawing.Point(250, 332);
            this.sizeLabel.Name = "sizeLabel";
            this.sizeLabel.Size = new System.Drawing.Size(37, 20);
            this.sizeLabel.TabIndex = 57;
            this.sizeLabel.Text = "128";
            this.sizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // opacityCaptionLabel
            // 
            this.opacityCaptionLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.opacityCaptionLabel.BackColor = System.Drawing.Color.Transparent;
            this.opacityCaptionLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.opacityCaptionLabel.ForeColor = System.Drawing.Color.Gray;
            this.opacityCaptionLabel.Location = new System.Drawing.Point(10, 388);
            this.opacityCaptionLabel.Name = "opacityCaptionLabel";
            this.opacityCaptionLabel.Size = new System.Drawing.Size(62, 20);
            this.opacityCaptionLabel.TabIndex = 56;
            this.opacityCaptionLabel.Text = "Opacity:";
            this.opacityCaptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // sizeCaptionLabel
            // 
            this.sizeCaptionLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.sizeCaptionLabel.BackColor = System.Drawing.Color.Transparent;
            this.sizeCaptionLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sizeCaptionLabel.ForeColor = System.Drawing.Color.Gray;
            this.sizeCaptionLabel.Location = new System.Drawing.Point(34, 332);
            this.sizeCaptionLabel.Name = "sizeCaptionLabel";
            this.sizeCaptionLabel.Size = new System.Drawing.Size(37, 20);
            this.sizeCaptionLabel.TabIndex = 55;
            this.sizeCaptionLabel.Text = "Size:";
            this.sizeCaptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _opacityTrackBar
            // 
            this._opacityTrackBar.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this._opacityTrackBar.BackColor = System.Drawing.Color.WhiteSmoke;
            this._opacityTrackBar.Cursor = System.Windows.Forms.Cursors.Default;
            this._opacityTrackBar.LargeChange = 10;
            this._opacityTrackBar.Location = new System.Drawing.Point(72, 376);
            this._opacityTrackBar.Maximum = 100;
            this._opacityTrackBar.Minimum = 10;
            this._opacityTrackBar.Name = "_opacityTrackBar";
            this._opacityTrackBar.Size = new System.Drawing.Size(171, 45);
            this._opacityTrackBar.TabIndex = 54;
            this._opacityTrackBar.TickFrequency = 10;
            this._opacityTrackBar.Value = 100;
            this._opacityTrackBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this._opacityTrackBar_MouseMove);
            this._opacityTrackBar.MouseLeave += new System.EventHandler(this._opacityTrackBar_MouseLeave);
            // 
            // _sizeTrackBar
            // 
            this._sizeTrackBar.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this._sizeTrackBar.BackColor = System.Drawing.Color.WhiteSmoke;
            this._sizeTrackBar.Cursor = System.Windows.Forms.Cursors.Default;
            this._sizeTrackBar.LargeChange = 4;
            this._sizeTrackBar.Location = new System.Drawing.Point(72, 320);
            this._sizeTrackBar.Maximum = 128;
            this._sizeTrackBar.Minimum = 32;
            this._sizeTrackBar.Name = "_sizeTrackBar";
            this._sizeTrackBar.Size = new System.Drawing.Size(171, 45);
            this._sizeTrackBar.TabIndex = 38;
            this._sizeTrackBar.TickFrequency = 16;
            this._sizeTrackBar.Value = 128;
            this._sizeTrackBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this._sizeTrackBar_MouseMove);
            this._sizeTrackBar.MouseLeave += new System.EventHandler(this._sizeTrackBar_MouseLeave);
            // 
            // folder
            // 
            this.folder.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.folder.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.folder.ForeColor = System.Drawing.Color.Black;
            this.folder.Location = new System.Drawing.Point(132, 230);
            this.folder.Name = "folder";
            this.folder.Size = new System.Drawing.Size(182, 22);
            this.folder.TabIndex = 53;
            this.folder.Text = "";
            this.folder.MouseMove += new System.Windows.Forms.MouseEventHandler(this.folderLabel_MouseMove);
            this.folder.MouseLeave += new System.EventHandler(this.folderLabel_MouseLeave);
            // 
            // port
            // 
            this.port.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.port.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.port.ForeColor = System.Drawing.Color.Black;
            this.port.Location = new System.Drawing.Point(132, 206);
            this.port.Name = "port";
            this.port.Size = new System.Drawing.Size(244, 22);
            this.port.TabIndex = 49;
            this.port.Text = "21";
            this.port.MouseMove += new System.Windows.Forms.MouseEventHandler(this.port_MouseMove);
            this.port.MouseLeave += new System.EventHandler(this.port_MouseLeave);
            // 
            // password
            // 
            this.password.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.password.Font = new System.Drawing.Font("Wingdings", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.password.ForeColor = System.Drawing.Color.Black;
            this.password.Location = new System.Drawing.Point(132, 182);
            this.password.Name = "password";
            this.password.PasswordChar = 'l';
            this.password.Size = new System.Drawing.Size(244, 22);
            this.password.TabIndex = 48;
            this.password.Text = "";
            this.password.MouseMove += new System.Windows.Forms.MouseEventHandler(this.password_MouseMove);
            this.password.MouseLeave += new System.EventHandler(this.password_MouseLeave);
            // 
            // userName
            // 
            this.userName.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.userName.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.userName.ForeColor = System.Drawing.Color.Black;
            this.userName.Location = new System.Drawing.Point(132, 158);
            this.userName.Name = "userName";
            this.userName.Size = new System.Drawing.Size(244, 22);
            this.userName.TabIndex = 47;
            this.userName.Text = "";
            this.userName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.userName_MouseMove);
            this.userName.MouseLeave += new System.EventHandler(this.userName_MouseLeave);
            // 
            // address
            // 
            this.address.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.address.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.address.ForeColor = System.Drawing.Color.Black;
            this.address.Location = new System.Drawing.Point(132, 134);
            this.address.Name = "address";
            this.address.Size = new System.Drawing.Size(244, 22);
            this.address.TabIndex = 46;
            this.address.Text = "";
            this.address.MouseMove += new System.Windows.Forms.MouseEventHandler(this.addressLabel_MouseMove);
            this.address.MouseLeave += new System.EventHandler(this.addressLabel_MouseLeave);
            // 
            // nickName
            // 
            this.nickName.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.nickName.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nickName.ForeColor = System.Drawing.Color.Black;
            this.nickName.Location = new System.Drawing.Point(132, 110);
            this.nickName.Name = "nickName";
            this.nickName.Size = new System.Drawing.Size(244, 22);
            this.nickName.TabIndex = 41;
            this.nickName.Text = "";
            this.nickName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.nickLabel_MouseMove);
            this.nickName.MouseLeave += new System.EventHandler(this.nickLabel_MouseLeave);
            // 
            // SavePasswordCheckBox
            // 
            this.SavePasswordCheckBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.SavePasswordCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.SavePasswordCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.SavePasswordCheckBox.Checked = true;
            this.SavePasswordCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.SavePasswordCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.SavePasswordCheckBox.Location = new System.Drawing.Point(382, 190);
            this.SavePasswordCheckBox.Name = "SavePasswordCheckBox";
            this.SavePasswordCheckBox.Size = new System.Drawing.Size(13, 13);
            this.SavePasswordCheckBox.TabIndex = 50;
            this.SavePasswordCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.SavePasswordCheckBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.password_MouseMove);
            this.SavePasswordCheckBox.MouseLeave += new System.EventHandler(this.password_MouseLeave);
            // 
            // folderLabel
            // 
            this.folderLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.folderLabel.BackColor = System.Drawing.Color.Transparent;
            this.folderLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.folderLabel.ForeColor = System.Drawing.Color.Gray;
            this.folderLabel.Location = new System.Drawing.Point(32, 230);
            this.folderLabel.Name = "folderLabel";
            this.folderLabel.Size = new System.Drawing.Size(100, 20);
            this.folderLabel.TabIndex = 52;
            this.folderLabel.Text = "Folder Path:";
            this.folderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.folderLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.folderLabel_MouseMove);
            this.folderLabel.MouseLeave += new System.EventHandler(this.folderLabel_MouseLeave);
            // 
            // SavePasswordLabel
            // 
            this.SavePasswordLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.SavePasswordLabel.BackColor = System.Drawing.Color.Transparent;
            this.SavePasswordLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SavePasswordLabel.ForeColor = System.Drawing.Color.Gray;
            this.SavePasswordLabel.Location = new System.Drawing.Point(394, 186);
            this.SavePasswordLabel.Name = "SavePasswordLabel";
            this.SavePasswordLabel.Size = new System.Drawing.Size(32, 20);
            this.SavePasswordLabel.TabIndex = 51;
            this.SavePasswordLabel.Text = "Save";
            this.SavePasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.SavePasswordLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.password_MouseMove);
            this.SavePasswordLabel.MouseLeave += new System.EventHandler(this.password_MouseLeave);
            // 
            // portLabel
            // 
            this.portLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.portLabel.BackColor = System.Drawing.Color.Transparent;
            this.portLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.portLabel.ForeColor = System.Drawing.Color.Gray;
            this.portLabel.Location = new System.Drawing.Point(32, 206);
            this.portLabel.Name = "portLabel";
            this.portLabel.Size = new System.Drawing.Size(100, 20);
            this.portLabel.TabIndex = 45;
            this.portLabel.Text = "Port:";
            this.portLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.portLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.port_MouseMove);
            this.portLabel.MouseLeave += new System.EventHandler(this.port_MouseLeave);
            // 
            // passwordLabel
            // 
            this.passwordLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.passwordLabel.BackColor = System.Drawing.Color.Transparent;
            this.passwordLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.passwordLabel.ForeColor = System.Drawing.Color.Gray;
            this.passwordLabel.Location = new System.Drawing.Point(32, 182);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(100, 20);
            this.passwordLabel.TabIndex = 44;
            this.passwordLabel.Text = "Password:";
            this.passwordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.passwordLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.password_MouseMove);
            this.passwordLabel.MouseLeave += new System.EventHandler(this.password_MouseLeave);
            // 
            // userNameLabel
            // 
            this.userNameLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.userNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.userNameLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.userNameLabel.ForeColor = System.Drawing.Color.Gray;
            this.userNameLabel.Location = new System.Drawing.Point(32, 158);
            this.userNameLabel.Name = "userNameLabel";
            this.userNameLabel.Size = new System.Drawing.Size(100, 20);
            this.userNameLabel.TabIndex = 43;
            this.userNameLabel.Text = "User Name:";
            this.userNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.userNameLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.userName_MouseMove);
            this.userNameLabel.MouseLeave += new System.EventHandler(this.userName_MouseLeave);
            // 
            // addressLabel
            // 
            this.addressLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.addressLabel.BackColor = System.Drawing.Color.Transparent;
            this.addressLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.addressLabel.ForeColor = System.Drawing.Color.Gray;
            this.addressLabel.Location = new System.Drawing.Point(20, 134);
            this.addressLabel.Name = "addressLabel";
            this.addressLabel.Size = new System.Drawing.Size(112, 20);
            this.addressLabel.TabIndex = 42;
            this.addressLabel.Text = "Server Address:";
            this.addressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.addressLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.addressLabel_MouseMove);
            this.addressLabel.MouseLeave += new System.EventHandler(this.addressLabel_MouseLeave);
            // 
            // nickLabel
            // 
            this.nickLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.nickLabel.BackColor = System.Drawing.Color.Transparent;
            this.nickLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nickLabel.ForeColor = System.Drawing.Color.Gray;
            this.nickLabel.Location = new System.Drawing.Point(-4, 110);
            this.nickLabel.Name = "nickLabel";
            this.nickLabel.Size = new System.Drawing.Size(136, 20);
            this.nickLabel.TabIndex = 40;
            this.nickLabel.Text = "Account Nickname:";
            this.nickLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.nickLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.nickLabel_MouseMove);
            this.nickLabel.MouseLeave += new System.EventHandler(this.nickLabel_MouseLeave);
            // 
            // InfoLabel
            // 
            this.InfoLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.InfoLabel.BackColor = System.Drawing.Color.Transparent;
            this.InfoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
            // autoStartCheckBox
            // 
            this.autoStartCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.autoStartCheckBox.BackColor = System.Drawing.SystemColors.Control;
            this.autoStartCheckBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("autoStartCheckBox.BackgroundImage")));
            this.autoStartCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.autoStartCheckBox.Location = new System.Drawing.Point(396, 322);
            this.autoStartCheckBox.Name = "autoStartCheckBox";
            this.autoStartCheckBox.Size = new System.Drawing.Size(14, 16);
            this.autoStartCheckBox.TabIndex = 65;
            this.autoStartCheckBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.autoStartLabel_MouseMove);
            this.autoStartCheckBox.MouseLeave += new System.EventHandler(this.autoStartLabel_MouseLeave);
            this.autoStartCheckBox.CheckedChanged += new System.EventHandler(this.autoStartCheckBox_CheckedChanged);
            // 
            // stayOnTopCheckBox
            // 
            this.stayOnTopCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.stayOnTopCheckBox.BackColor = System.Drawing.SystemColors.Control;
            this.stayOnTopCheckBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("stayOnTopCheckBox.BackgroundImage")));
            this.stayOnTopCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.stayOnTopCheckBox.Location = new System.Drawing.Point(396, 344);
            this.stayOnTopCheckBox.Name = "stayOnTopCheckBox";
            this.stayOnTopCheckBox.Size = new System.Drawing.Size(14, 16);
            this.stayOnTopCheckBox.TabIndex = 66;
            this.stayOnTopCheckBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.stayOnTopCheckBox_MouseMove);
            this.stayOnTopCheckBox.MouseLeave += new System.EventHandler(this.stayOnTopCheckBox_MouseLeave);
            this.stayOnTopCheckBox.CheckedChanged += new System.EventHandler(this.stayOnTopCheckBox_CheckedChanged);
            // 
            // lockPositionCheckBox
            // 
            this.lockPositionCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lockPositionCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lockPositionCheckBox.Location = new System.Drawing.Point(396, 368);
            this.lockPositionCheckBox.Name = "lockPositionCheckBox";
            this.lockPositionCheckBox.Size = new System.Drawing.Size(14, 16);
            this.lockPositionCheckBox.TabIndex = 73;
            this.lockPositionCheckBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lockPositionCheckBox_MouseMove);
            this.lockPositionCheckBox.MouseLeave += new System.EventHandler(this.lockPositionCheckBox_MouseLeave);
            this.lockPositionCheckBox.CheckedChanged += new System.EventHandler(this.lockPositionCheckBox_CheckedChanged);
            // 
            // autoStartLabel
            // 
            this.autoStartLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.autoStartLabel.BackColor = System.Drawing.Color.Transparent;
            this.autoStartLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.autoStartLabel.Location = new System.Drawing.Point(414, 322);
            this.autoStartLabel.Name = "autoStartLabel";
            this.autoStartLabel.Size = new System.Drawing.Size(130, 16);
            this.autoStartLabel.TabIndex = 68;
            this.autoStartLabel.Text = "Autostart";
            this.autoStartLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.autoStartLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.autoStartLabel_MouseMove);
            this.autoStartLabel.MouseLeave += new System.EventHandler(this.autoStartLabel_MouseLeave);
            // 
            // stayOnTopLabel
            // 
            this.stayOnTopLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.stayOnTopLabel.BackColor = System.Drawing.Color.Transparent;
            this.stayOnTopLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stayOnTopLabel.Location = new System.Drawing.Point(414, 344);
            this.stayOnTopLabel.Name = "stayOnTopLabel";
            this.stayOnTopLabel.Size = new System.Drawing.Size(130, 16);
            this.stayOnTopLabel.TabIndex = 69;
            this.stayOnTopLabel.Text = "Stay On Top";
            this.stayOnTopLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.stayOnTopLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.stayOnTopCheckBox_MouseMove);
            this.stayOnTopLabel.MouseLeave += new System.EventHandler(this.stayOnTopCheckBox_MouseLeave);
            // 
            // lockPositionLabel
            // 
            this.lockPositionLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lockPositionLabel.BackColor = System.Drawing.Color.Transparent;
            this.lockPositionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lockPositionLabel.Location = new System.Drawing.Point(414, 368);
            this.lockPositionLabel.Name = "lockPositionLabel";
            this.lockPositionLabel.Size = new System.Drawing.Size(84, 16);
            this.lockPositionLabel.TabIndex = 70;
            this.lockPositionLabel.Text = "Lock Position";
            this.lockPositionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lockPositionLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lockPositionCheckBox_MouseMove);
            this.lockPositionLabel.MouseLeave += new System.EventHandler(this.lockPositionCheckBox_MouseLeave);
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
            // clearButton
            // 
            this.clearButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.clearButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.clearButton.Location = new System.Drawing.Point(434, 192);
            this.clearButton.Name = "clearButton";
            this.clearButton.TabIndex = 74;
            this.clearButton.Text = "Clear";
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
            this.clearButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.clearButton_MouseMove);
            this.clearButton.MouseLeave += new System.EventHandler(this.clearButton_MouseLeave);
            // 
            // secureOptionsButton
            // 
            this.secureOptionsButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.secureOptionsButton.Enabled = false;
            this.secureOptionsButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.secureOptionsButton.Location = new System.Drawing.Point(158, 270);
            this.secureOptionsButton.Name = "secureOptionsButton";
            this.secureOptionsButton.Size = new System.Drawing.Size(112, 23);
            this.secureOptionsButton.TabIndex = 75;
            this.secureOptionsButton.Text = "Secure Options";
            this.secureOptionsButton.Click += new System.EventHandler(this.secureOptionsButton_Click);
            this.secureOptionsButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.secureOptionsButton_MouseMove);
            this.secureOptionsButton.MouseLeave += new System.EventHandler(this.secureOptionsButton_MouseLeave);
            // 
            // secureLabel
            // 
            this.secureLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.secureLabel.BackColor = System.Drawing.Color.Transparent;
            this.secureLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.secureLabel.ForeColor = System.Drawing.Color.Gray;
            this.secureLabel.Location = new System.Drawing.Point(14, 268);
            this.secureLabel.Name = "secureLabel";
            this.secureLabel.Size = new System.Drawing.Size(118, 20);
            this.secureLabel.TabIndex = 76;
            this.secureLabel.Text = "Secure Transfer:";
            this.secureLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.secureLabel.Click += new System.EventHandler(this.secureLabel_Click);
            this.secureLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.secureCheckBox_MouseMove);
            this.secureLabel.MouseLeave += new System.EventHandler(this.secureCheckBox_MouseLeave);
            // 
            // secureCheckBox
            // 
            this.secureCheckBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.secureCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.secureCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.secureCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.secureCheckBox.Location = new System.Drawing.Point(132, 274);
            this.secureCheckBox.Name = "secureCheckBox";
            this.secureCheckBox.Size = new System.Drawing.Size(13, 13);
            this.secureCheckBox.TabIndex = 77;
            this.secureCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.secureCheckBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.secureCheckBox_MouseMove);
            this.secureCheckBox.MouseLeave += new System.EventHandler(this.secureCheckBox_MouseLeave);
            this.secureCheckBox.CheckedChanged += new System.EventHandler(this.secureCheckBox_CheckedChanged);
            // 
            // soundLabel
            // 
            this.soundLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.soundLabel.BackColor = System.Drawing.Color.Transparent;
            this.soundLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.soundLabel.Location = new System.Drawing.Point(414, 390);
            this.soundLabel.Name = "soundLabel";
            this.soundLabel.Size = new System.Drawing.Size(84, 16);
            this.soundLabel.TabIndex = 78;
            this.soundLabel.Text = "Sound";
            this.soundLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.soundLabel.MouseEnter += new System.EventHandler(this.soundLabel_MouseEnter);
            this.soundLabel.MouseLeave += new System.EventHandler(this.soundLabel_MouseLeave);
            // 
            // soundCheckBox
            // 
            this.soundCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.soundCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.soundCheckBox.Location = new System.Drawing.Point(396, 390);
            this.soundCheckBox.Name = "soundCheckBox";
            this.soundCheckBox.Size = new System.Drawing.Size(14, 16);
            this.soundCheckBox.TabIndex = 79;
            this.soundCheckBox.MouseEnter += new System.EventHandler(this.soundLabel_MouseEnter);
            this.soundCheckBox.MouseLeave += new System.EventHandler(this.soundLabel_MouseLeave);
            this.soundCheckBox.CheckedChanged += new System.EventHandler(this.soundCheckBox_CheckedChanged);
            // 
            // securityPictureBox
            // 
            this.securityPictureBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.securityPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.securityPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("securityPictureBox.Image")));
            this.securityPictureBox.Location = new System.Drawing.Point(278, 270);
            this.securityPictureBox.Name = "securityPictureBox";
            this.securityPictureBox.Size = new System.Drawing.Size(18, 21);
            this.securityPictureBox.TabIndex = 80;
            this.securityPictureBox.TabStop = false;
            this.securityPictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.secureCheckBox_MouseMove);
            this.securityPictureBox.MouseLeave += new System.EventHandler(this.secureCheckBox_MouseLeave);
            // 
            // SettingsView
            // 
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.securityPictureBox);
            this.Controls.Add(this.soundLabel);
            this.Controls.Add(this.soundCheckBox);
            this.Controls.Add(this.secureCheckBox);
            this.Controls.Add(this.secureLabel);
            this.Controls.Add(this.secureOptionsButton);
            this.Controls.Add(this.clearButton);
            this.Controls.Add(this.bottomLineLabel);
            this.Controls.Add(this.topLineLabel);
            this.Controls.Add(this.lockPositionLabel);
            this.Controls.Add(this.stayOnTopLabel);
            this.Controls.Add(this.autoStartLabel);
            this.Controls.Add(this.lockPositionCheckBox);
            this.Controls.Add(this.stayOnTopCheckBox);
            this.Controls.Add(this.autoStartCheckBox);
            this.Controls.Add(this.LogoPictureBox);
            this.Controls.Add(this.InfoLabel);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.proxyButton);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.opacityLabel);
            this.Controls.Add(this.sizeLabel);
            this.Controls.Add(this.opacityCaptionLabel);
            this.Controls.Add(this.sizeCaptionLabel);
            this.Controls.Add(this.OpacityTrackBar);
            this.Controls.Add(this.SizeTrackBar);
            this.Controls.Add(this.folder);
            this.Controls.Add(this.port);
            this.Controls.Add(this.password);
            this.Controls.Add(this.userName);
            this.Controls.Add(this.address);
            this.Controls.Add(this.nickName);
            this.Controls.Add(this.SavePasswordCheckBox);
            this.Controls.Add(this.folderLabel);
            this.Controls.Add(this.SavePasswordLabel);
            this.Controls.Add(this.portLabel);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.userNameLabel);
            this.Controls.Add(this.addressLabel);
            this.Controls.Add(this.nickLabel);
            this.Name = "SettingsView";
            this.Size = new System.Drawing.Size(522, 426);
            ((System.ComponentModel.ISupportInitialize)(this.OpacityTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SizeTrackBar)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// The base paint runs first so the border is drawn on top of the background image.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            this.DrawBorder(e.Graphics);
        }

        private void DrawBorder(Graphics g)
        {
            // DrawRectangle with a one-pixel pen covers width + 1 pixels, so one is taken off each
            // side. For the 522 x 426 designer size the rectangle is 521 x 425, putting the right
            // and bottom edges on pixels 521 and 425, the last ones inside the client area.
            Size size = new Size(ClientRectangle.Width - 1, ClientRectangle.Height - 1);
            Rectangle rect = new Rectangle(ClientRectangle.Location, size);
            g.DrawRectangle(borderPen, rect);
        }

        /// <summary>
        /// When locked, the connection fields and the Browse, Add and Save-password controls are
        /// disabled, and the address, user name, port and folder are masked with the same font and
        /// password character as the password box. The nickname box is not touched, and the
        /// password box is only disabled since it is always masked.
        /// </summary>
        public void Lock(bool locked)
        {
            if (locked)
            {
                browseButton.Enabled = false;
                addButton.Enabled = false;
                SavePasswordCheckBox.Enabled = false;
                password.Enabled = false;
                address.Enabled = false;
                address.Font = hiddenFont;
                address.PasswordChar = 'l';
                userName.Enabled = false;
                userName.Font = hiddenFont;
                userName.PasswordChar = 'l';
                port.Enabled = false;
                port.Font = hiddenFont;
                port.PasswordChar = 'l';
                folder.Enabled = false;
                folder.Font = hiddenFont;
                folder.PasswordChar = 'l';
            }
            else
            {
                browseButton.Enabled = true;
                addButton.Enabled = true;
                SavePasswordCheckBox.Enabled = true;
                password.Enabled = true;
                address.Enabled = true;
                address.Font = normalFont;
                // A zero password character turns masking off, so the plain text shows again in
                // the normal font.
                address.PasswordChar = (char)0;
                userName.Enabled = true;
                userName.Font = normalFont;
                userName.PasswordChar = (char)0;
                port.Enabled = true;
                port.Font = normalFont;
                port.PasswordChar = (char)0;
                folder.Enabled = true;
                folder.Font = normalFont;
                folder.PasswordChar = (char)0;
            }
        }


        /// <summary>
        /// Shared by all account fields; any edit marks the panel unsaved.
        /// </summary>
        private void textbox_TextChanged(object sender, EventArgs e)
        {
            Saved = false;
        }

		/// <summary>
		/// Backspace passes through, and any other key outside '0' to '9' is marked handled so it
		/// is not inserted; for example typing "2a1" leaves "21".
		/// </summary>
		private void port_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == '\b')
			{
				return;
			}
			if(e.KeyChar < '0' || e.KeyChar > '9')
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Requires MainForm to be set; proxy setup is handed entirely to its ProxyManager.
		/// </summary>
		private void proxyButton_Click(object sender, EventArgs e)
		{
			mainForm.ProxyManager.ProxySetup();
		}

		private void browseButton_Click(object sender, EventArgs e)
		{
            // Browse reads the fields and shows modal dialogs, so it runs on this, the UI thread.
            Browse();
		}

		/// <summary>
		/// The designer limits the slider to 32 through 128 pixels. The main form is updated only
		/// once it is assigned, while the value label always follows the slider.
		/// </summary>
		private void _sizeTrackBar_ValueChanged(object sender, EventArgs e)
		{
			if(mainForm != null)
			{
				mainForm.BoxSize = _sizeTrackBar.Value;
			}
			sizeLabel.Text = _sizeTrackBar.Value.ToString();
		}

		private void _opacityTrackBar_ValueChanged(object sender, EventArgs e)
		{
			if(mainForm != null)
			{
				// Divides by 100.0 so the percentage becomes a fraction: a value of 55 gives 0.55,
				// and the 10 to 100 range gives 0.1 to 1.0. Integer division would give 0 for
				// every value below 100.
				mainForm.BoxOpacity = _opacityTrackBar.Value / 100.0;
			}
			opacityLabel.Text = _opacityTrackBar.Value.ToString() + "%";
		}

		/// <summary>
		/// Checks run in order: empty nickname, nickname already used by any account, then port. An
		/// empty port is first turned into "0", which then fails the port check, so a blank port
		/// always ends in the port error.
		/// </summary>
		private void addButton_Click(object sender, EventArgs e)
		{
            if (port.Text == "")
            {
                port.Text = "0";
            }
            if (NickName == "")
            {
                TangoAccountsNicknameErrorDialog errorDialog = new TangoAccountsNicknameErrorDialog();
                errorDialog.ShowDialog();
                return;
            }
            // Unlike Save, no account is exempt here, so adding again with the nickname of the
            // loaded account is refused.
            if (accountManager.AccountNickExists(NickName))
            {
                TangoAccountsNicknameErrorDialog errorDialog = new TangoAccountsNicknameErrorDialog();
                errorDialog.ExistsError = true;
                errorDialog.ShowDialog();
                return;
            }
            int portNumber;
            // The parsed number is used only for the check; the account keeps the port text as
            // typed. For example "0" and "abc" are refused while "2121" passes.
            if (!int.TryParse(port.Text, out portNumber) || portNumber < 1)
            {
                TangoGenericErrorDialog errorDialog = new TangoGenericErrorDialog(accountsDialog);
                errorDialog.TitleText = "Port Error!";
                errorDialog.LabelText = "The Port must be greater than zero.";
                errorDialog.ShowDialog();
                return;
            }
            TangoDropBoxAccount account = new TangoDropBoxAccount();
            account.Nickname = NickName;
            account.Address = Address;
            account.Username = UserName;
            account.SavePassword = SavePassword;
            // With Save password unchecked the account is stored with an empty password.
            if (SavePassword)
            {
                account.Password = Password;
            }
            else
            {
                account.Password = "";
            }
            account.Port = Port;
            account.Folder = Folder;
            account.Secure = secureCheckBox.Checked;
            // The secure options come from the shared dialog, which holds the loaded account's own
            // until Secure Options changes them.
            account.Security = secureOptionsDialog.Security;
            account.Protocol = secureOptionsDialog.Protocol;
            account.Cipher = secureOptionsDialog.Cipher;
            // After adding, the list is reloaded and the new nickname selected. editingAccount is
            // not changed, so a later Save still writes to the previously loaded account.
            accountManager.AddAccount(account);
            accountsDialog.LoadAccounts();
            accountsDialog.SelectCell(account.Nickname);
            Saved = true;
		}

		private void saveButton_Click(object sender, EventArgs e)
		{
            Save();
        }

		/// <summary>
		/// Returns false without changing anything when a check fails or the account is busy
		/// transferring, and true once the fields are written and the manager has saved.
		/// </summary>
		public bool Save()
		{
            if (port.Text == "")
            {
                port.Text = "0";
            }
            if (NickName == "")
            {
                TangoAccountsNicknameErrorDialog errorDialog = new TangoAccountsNicknameErrorDialog();
                errorDialog.ShowDialog();
                return false;
            }
            // The loaded account's own current nickname is exempt, so saving without renaming
            // passes, while renaming to another account's nickname fails.
            if (accountManager.AccountNickExists(NickName) && NickName != editingAccount.Nickname)
            {
                TangoAccountsNicknameErrorDialog errorDialog = new TangoAccountsNicknameErrorDialog();
                errorDialog.ExistsError = true;
                errorDialog.ShowDialog();
                return false;
            }
            int portNumber;
            if (!int.TryParse(port.Text, out portNumber) || portNumber < 1)
            {
                TangoGenericErrorDialog errorDialog = new TangoGenericErrorDialog(accountsDialog);
                errorDialog.TitleText = "Port Error!";
                errorDialog.LabelText = "The Port must be greater than zero.";
                errorDialog.ShowDialog();
                return false;
            }
            // Uses the nickname still stored on the account, before it is overwritten below.
            if (mainForm.AccountTransfering(editingAccount.Nickname))
            {
                TangoGenericErrorDialog errorDialog = new TangoGenericErrorDialog(accountsDialog);
                errorDialog.TitleText = "In Use!";
                errorDialog.LabelText = "The account you are trying to change is currently in use.  Please wait for the transfer to finish before changing the account.";
                errorDialog.ShowDialog();
                return false;
            }
            // The fields are written into the object EditAccount received from the account
            // manager, and accountManager.Save is called afterwards.
            editingAccount.Nickname = NickName;
            editingAccount.Address = Address;
            editingAccount.Username = UserName;
            editingAccount.SavePassword = SavePassword;
            if (SavePassword)
            {
                editingAccount.Password = Password;
            }
            else
            {
                editingAccount.Password = "";
            }
            editingAccount.Port = Port;
            editingAccount.Folder = Folder;
            editingAccount.Secure = secureCheckBox.Checked;
            editingAccount.Security = secureOptionsDialog.Security;
            editingAccount.Protocol = secureOptionsDialog.Protocol;
            editingAccount.Cipher = secureOptionsDialog.Cipher;

            accountManager.Save();
            string nickname = editingAccount.Nickname;
            accountsDialog.LoadAccounts();
            accountsDialog.SelectCell(nickname);
            Saved = true;

            // Called after every successful save.
            mainForm.ShowAllBoxes();

            return true;
		}

        /// <summary>
        /// The null check lets the AutoStart property be set before MainForm is assigned; the
        /// change then only reaches the checkbox.
        /// </summary>
        private void autoStartCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (MainForm != null)
            {
                MainForm.AutoStart(autoStartCheckBox.Checked);
            }
        }

        /// <summary>
        /// Same pattern as auto start: the checkbox state is passed on to MainForm.OnTop whenever
        /// it is set.
        /// </summary>
        private void stayOnTopCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (MainForm != null)
            {
                MainForm.OnTop(stayOnTopCheckBox.Checked);
            }
        }

        /// <summary>
        /// Passes the checkbox state to MainForm.LockPositions.
        /// </summary>
        private void lockPositionCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (MainForm != null)
            {
                MainForm.LockPositions(lockPositionCheckBox.Checked);
            }
        }

        /// <summary>
        /// Besides resetting the fields, it clears the selection in the accounts list so no account
        /// appears to be under edit.
        /// </summary>
        private void clearButton_Click(object sender, EventArgs e)
        {
            ResetAll();
            accountsDialog.DeselectCells();
        }

        /// <summary>
        /// Restores the designer defaults (port 21, Save password checked, secure off), forgets
        /// editingAccount, disables Save and unlocks the fields. Saved is set last because the
        /// clears above raise TextChanged, and unchecking secure may also clear Saved in the Pro
        /// branch of its handler.
        /// </summary>
        public void ResetAll()
        {
            nickName.Clear();
            address.Clear();
            userName.Clear();
            password.Clear();
            SavePasswordCheckBox.Checked = true;
            port.Text = "21";
            folder.Clear();
            saveButton.Enabled = false;
            secureCheckBox.Checked = false;
            editingAccount = null;
            Lock(false);
            Saved = true;
        }

        /// <summary>
        /// Gives the accounts dialog a chance to handle unsaved changes before the fields are
        /// overwritten. If the entry is not a TangoDropBoxAccount the cast yields null and the
        /// private overload leaves the panel unchanged.
        /// </summary>
        public void EditAccount(int index)
        {
            accountsDialog.CheckSave();
            EditAccount(accountManager.Accounts[index] as TangoDropBoxAccount);
        }

        /// <summary>
        /// If GetAccount returns null, the panel is left as it is.
        /// </summary>
        public void EditAccount(string nickname)
        {
            EditAccount(accountManager.GetAccount(nickname));

        }

        /// <summary>
        /// Loading fires TextChanged for each field, so Saved is set only after all fields are
        /// filled.
        /// </summary>
        private void EditAccount(TangoDropBoxAccount account)
        {
            if (account != null)
            {
                editingAccount = account;
                nickName.Text = editingAccount.Nickname;
                address.Text = editingAccount.Address;
                userName.Text = editingAccount.Username;
                SavePasswordCheckBox.Checked = editingAccount.SavePassword;
                port.Text = editingAccount.Port;
                // A stored password is shown only when the account keeps one; otherwise the box is
                // emptied.
                if (editingAccount.SavePassword)
                {
                    password.Text = editingAccount.Password;
                }
                else
                {
                    password.Clear();
                }
                folder.Text = editingAccount.Folder;
                // Save keeps the account's secure options unless Secure Options changes them.
                secureOptionsDialog.Security = editingAccount.Security;
                secureOptionsDialog.Protocol = editingAccount.Protocol;
                secureOptionsDialog.Cipher = editingAccount.Cipher;
                // The secure box shows the account's setting only for Pro or IS_AGILE; otherwise
                // it is forced off and the options button disabled. If IS_AGILE is set but
                // Registrar.IsPro is not, checking it here runs the non-Pro branch of
                // secureCheckBox_CheckedChanged, which clears it again and calls
                // ShowUpgradeDialog.
                if (Registrar.IsPro || TangoConstants.IS_AGILE)
                {
                    secureCheckBox.Checked = editingAccount.Secure;
                }
                else
                {
                    secureCheckBox.Checked = false;
                    secureOptionsButton.Enabled = false;
                }
                // The account's Locked flag decides whether its connection fields are masked and
                // disabled.
                Lock(editingAccount.Locked);
                saveButton.Enabled = true;
                Saved = true;
                // Keeps the accounts list selection on the account just loaded.
                accountsDialog.SelectAccountsViewCell(editingAccount.Nickname);
            }
        }

        /// <summary>
        /// The browser is built from the current field values, but is shown only if the address and
        /// user name are non-blank after trimming, so "   " counts as empty. The accounts dialog is
        /// disabled while the modal browser is open and re-enabled afterwards, whatever the result.
        /// </summary>
        public void Browse()
        {
            // get browse settings
            TangoFolderBrowser browser = new TangoFolderBrowser(address.Text, userName.Text, password.Text, port.Text, folder.Text, accountsDialog);
            if (address.Text == null || address.Text.Trim().Length == 0)
            {
                TangoGenericErrorDialog errorDialog = new TangoGenericErrorDialog(accountsDialog);
                errorDialog.TitleText = "FTP Connection Error";
                errorDialog.LabelText = "Please enter an address.";
                errorDialog.ShowDialog();
                return;
            }
            if (userName.Text == null || userName.Text.Trim().Length == 0)
            {
                TangoGenericErrorDialog errorDialog = new TangoGenericErrorDialog(accountsDialog);
                errorDialog.TitleText = "FTP Login Error";
                errorDialog.LabelText = "Please enter a username.";
                errorDialog.ShowDialog();
                return;
            }
            accountsDialog.Enabled = false;
            DialogResult result = browser.ShowDialog(this.Parent);
            accountsDialog.Enabled = true;
            // Only OK copies the chosen path into the folder field, which in turn marks the panel
            // unsaved.
            if (result == DialogResult.OK)
            {
                folder.Text = browser.FolderPath;
            }
        }

        /// <summary>
        /// Removes by list index, then clears the fields and reloads the list so the removed
        /// account cannot stay loaded.
        /// </summary>
        public void DeleteAccount(int index)
        {
            accountManager.RemoveAccount(index);
            ResetAll();
            accountsDialog.LoadAccounts();
        }

        /// <summary>
        /// Setting this raises CheckedChanged, which also passes the value to MainForm.Sound when
        /// MainForm is set.
        /// </summary>
        public bool Sound
        {
            get
            {
                return soundCheckBox.Checked;
            }

            set
            {
                soundCheckBox.Checked = value;
            }
        }

        public TangoNotifyForm MainForm
        {
            get
            {
                return mainForm;
            }

            set
            {
                mainForm = value;
            }
        }

        public TangoDropBoxAccountManager AccountManager
        {
            get
            {
                return accountManager;
            }

            set
            {
                accountManager = value;
            }
        }

        public TangoAccountDialog AccountDialog
        {
            get
            {
                return accountsDialog;
            }

            set
            {
                accountsDialog = value;
            }
        }

        /// <summary>
        /// The setter only swaps the field; handlers attached in the constructor stay on the
        /// instance created by InitializeComponent.
        /// </summary>
        public TrackBar SizeTrackBar
        {
            get
            {
                return _sizeTrackBar;
            }

            set
            {
                _sizeTrackBar = value;
            }
        }

        public TrackBar OpacityTrackBar
        {
            get
            {
                return _opacityTrackBar;
            }

            set
            {
                _opacityTrackBar = value;
            }
        }

        /// <summary>
        /// The setters of the text properties raise TextChanged, so assigning any of them marks the
        /// panel unsaved.
        /// </summary>
        public string NickName
        {
            get
            {
                return nickName.Text;
            }

            set
            {
                nickName.Text = value;
            }
        }

        public string Address
        {
            get
            {
                return address.Text;
            }

            set
            {
                address.Text = value;
            }
        }

        public string UserName
        {
            get
            {
                return userName.Text;
            }

            set
            {
                userName.Text = value;
            }
        }

        public string Password
        {
            get
            {
                return password.Text;
            }

            set
            {
                password.Text = value;
            }
        }

        public string Port
        {
            get
            {
                return port.Text;
            }

            set
            {
                port.Text = value;
            }
        }

        /// <summary>
        /// Setting this raises CheckedChanged on the checkbox and so also clears Saved.
        /// </summary>
        public bool SavePassword
        {
            get
            {
                return SavePasswordCheckBox.Checked;
            }

            set
            {
                SavePasswordCheckBox.Checked = value;
            }
        }

        public string Folder
        {
            get
            {
                return folder.Text;
            }

            set
            {
                folder.Text = value;
            }
        }

        /// <summary>
        /// Like Sound, setting AutoStart, OnTop or LockPostions raises CheckedChanged and passes
        /// the value on to MainForm when it is assigned.
        /// </summary>
        public bool AutoStart
        {
            get
            {
                return autoStartCheckBox.Checked;
            }

            set
            {
                autoStartCheckBox.Checked = value;
            }
        }

        public bool OnTop
        {
            get
            {
                return stayOnTopCheckBox.Checked;
            }

            set
            {
                stayOnTopCheckBox.Checked = value;
            }
        }

        public bool LockPostions
        {
            get
            {
                return lockPositionCheckBox.Checked;
            }

            set
            {
                lockPositionCheckBox.Checked = value;
            }
        }

        /// <summary>
        /// An empty or null value makes the calling thread wait 100 ms before the label is cleared,
        /// so every MouseLeave handler below pauses the UI thread for that long.
        /// </summary>
        public string InfoText
        {
            get
            {
                return InfoLabel.Text;
            }

            set
            {
                if (value == null || value.Length == 0)
                {
                    Thread.Sleep(100);
                }
                InfoLabel.Text = value;
            }
        }

        /// <summary>
        /// A plain flag with no side effects; the Save and Add buttons do not read it.
        /// </summary>
        public bool Saved
        {
            get
            {
                return saved;
            }

            set
            {
                saved = value;
            }
        }

        /// <summary>
        /// The hover handlers below share one pattern: MouseMove sets the help text on each mouse
        /// move, and MouseLeave clears it. A label and its input box use the same pair, so both
        /// show the same text.
        /// </summary>
        private void nickLabel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "Create a unique 'Nickname' to identify each account. This name will appare under the Dropbox.";
        }

        private void nickLabel_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void addressLabel_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void addressLabel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "Enter an account FTP server address like ftp.myserver.example here.";
        }

        private void userName_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "Enter your account user name here.";
        }

        private void userName_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void password_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "Enter your account password - uncheck 'Save' if you do not want to save the password along with the account information.";
        }

        private void password_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void port_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "The default port is 21. Leave this setting at 21 unless you are an advanced user.";
        }

        private void port_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void folderLabel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "Enter the full folder path for this account. This is where your files with be uploaded to for this account. You can click \"Browse\" to select your folder path.";
        }

        private void folderLabel_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void addButton_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = " Click the 'Add' button to add your account info to the accounts menu. You can also modify an existing account and click 'Add' to make a new account.";
        }

        private void addButton_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void saveButton_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "If you want to modify an existing account, click the desired account in the accounts menu, make changes and click 'Save'.";
        }

        private void saveButton_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void proxyButton_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "Set up a proxy server (for advanced users with firewalls).";
        }

        private void proxyButton_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void _sizeTrackBar_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "Use the size slider bar to resize the Tango DropBox icons from 32 pixels to 128 pixels.";
        }

        private void _sizeTrackBar_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void _opacityTrackBar_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "Use the opacity slider bar to change the opacity of the Tango DropBox icons from 10% to 100%.";
        }

        private void _opacityTrackBar_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void clearButton_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "Clear all of the Account Info fields.";
        }

        private void clearButton_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void autoStartLabel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "Make DropBox starts when Windows starts.";
        }

        private void autoStartLabel_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void stayOnTopCheckBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "Make all DropBoxes stay on top of other windows.";
        }

        private void stayOnTopCheckBox_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void lockPositionCheckBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "Lock all DropBoxes in place.";
        }

        private void lockPositionCheckBox_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        /// <summary>
        /// The sound pair uses MouseEnter instead of MouseMove, so its text is set once on entry
        /// rather than on every move.
        /// </summary>
        private void soundLabel_MouseEnter(object sender, EventArgs e)
        {
            InfoText = "Turn the sound on or off.";
        }

        private void soundLabel_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void secureCheckBox_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void secureCheckBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "Turn on secure transfers";
        }

        private void secureOptionsButton_MouseLeave(object sender, EventArgs e)
        {
            InfoText = "";
        }

        private void secureOptionsButton_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InfoText = "Open the advanced secure transfer settings";
        }

        /// <summary>
        /// Before showing the dialog its values are reset to the loaded account's stored options,
        /// or to fixed defaults when no account is loaded. Any earlier unsaved choice made in the
        /// dialog is therefore dropped. The panel is marked unsaved whatever the dialog result.
        /// </summary>
        private void secureOptionsButton_Click(object sender, EventArgs e)
        {
            if (editingAccount != null)
            {
                secureOptionsDialog.Security = editingAccount.Security;
                secureOptionsDialog.Protocol = editingAccount.Protocol;
                secureOptionsDialog.Cipher = editingAccount.Cipher;
            }
            else
            {
                secureOptionsDialog.Security = "Explicit";
                secureOptionsDialog.Protocol = "Both";
                secureOptionsDialog.Cipher = "All Ciphers";
            }
            secureOptionsDialog.ShowDialog(accountsDialog);
            saved = false;
        }

        private void secureLabel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// For Pro users the box enables the options button, swaps the padlock image from an
        /// embedded resource and marks the panel unsaved. Otherwise checking is undone at once, and
        /// the upgrade dialog is shown through mainForm. The uncheck runs this handler again, but
        /// with Checked false it does nothing.
        /// </summary>
        private void secureCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (Registrar.IsPro)
            {
                secureOptionsButton.Enabled = secureCheckBox.Checked;
                Assembly asm = Assembly.GetExecutingAssembly();
                if (secureCheckBox.Checked)
                {
                    securityPictureBox.Image = Image.FromStream(asm.GetManifestResourceStream("Selnodor.TangoDropBox.SecureIconActive.png"));
                }
                else
                {
                    securityPictureBox.Image = Image.FromStream(asm.GetManifestResourceStream("Selnodor.TangoDropBox.SecureIconInactive.png"));
                }
                Saved = false;
            }
            else
            {
                if (secureCheckBox.Checked)
                {
                    secureCheckBox.Checked = false;
                    mainForm.ShowUpgradeDialog();
                }
            }
        }

        /// <summary>
        /// Passes the checkbox state to MainForm.Sound when MainForm is set, also when the Sound
        /// property sets it.
        /// </summary>
        private void soundCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (MainForm != null)
            {
                MainForm.Sound(soundCheckBox.Checked);
            }
        }
	}
}

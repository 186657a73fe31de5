/*
 * Runs a fixed-size modal proxy settings dialog for the server address, user name, password, port,
 * save-password flag, proxy type and enabled flag. Callers set the public properties before
 * ShowDialog and read them back afterwards. Each property reads or writes its control directly, so
 * the controls are the only state. The Enabled check box decides which editing controls can be
 * used. OK checks the address and port only while proxying is enabled, then closes with
 * DialogResult.OK; Cancel closes through its own DialogResult.
 */
namespace Selnodor.TangoDropBox
{
    using System;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    
    public class TangoProxyDialog : Form
    {
        private Button OK;
        private Button Cancel;
        private PictureBox HeartIcon;
        private TextBox userName;
        private TextBox password;
        private TextBox port;
        private Label addressLabel;
        private Label userNameLabel;
        private Label passwordLabel;
        private Label portLabel;
        private TextBox address;
        private CheckBox SavePasswordCheckBox;
        private Label SavePasswordLabel;
        private CheckBox EnabledCheckBox;
        private Label EnabledLabel;
        private Label ProxyTypeLabel;
        private ComboBox ProxyTypeComboBox;

        /// <summary>
        /// Every editing control starts disabled, which matches the Enabled box starting unchecked.
        /// The OK and Cancel positions set here are replaced on Load by CalculateButtonLocations.
        /// </summary>
        private void InitializeComponent()
        {
            ResourceManager resources = new ResourceManager(typeof(TangoProxyDialog));
            this.HeartIcon = new System.Windows.Forms.PictureBox();
            this.OK = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.addressLabel = new System.Windows.Forms.Label();
            this.userNameLabel = new System.Windows.Forms.Label();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.portLabel = new System.Windows.Forms.Label();
            this.address = new System.Windows.Forms.TextBox();
            this.userName = new System.Windows.Forms.TextBox();
            this.password = new System.Windows.Forms.TextBox();
            this.port = new System.Windows.Forms.TextBox();
            this.SavePasswordCheckBox = new System.Windows.Forms.CheckBox();
            this.EnabledCheckBox = new System.Windows.Forms.CheckBox();
            this.SavePasswordLabel = new System.Windows.Forms.Label();
            this.EnabledLabel = new System.Windows.Forms.Label();
            this.ProxyTypeLabel = new System.Windows.Forms.Label();
            this.ProxyTypeComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            
            // HeartIcon - 
            this.HeartIcon.BackColor = Color.Transparent;
            this.HeartIcon.Image = ((Image)(resources.GetObject("HeartIcon.Image")));
            this.HeartIcon.Location = new Point(16, 16);
            this.HeartIcon.Name = "HeartIcon";
            this.HeartIcon.Size = new Size(64, 64);
            this.HeartIcon.SizeMode = PictureBoxSizeMode.CenterImage;
            this.HeartIcon.TabIndex = 0;
            this.HeartIcon.TabStop = false;
            
            // OK - 
            this.OK.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
            this.OK.FlatStyle = FlatStyle.System;
            this.OK.Location = new Point(410, 169);
            this.OK.Name = "OK";
            this.OK.TabIndex = 4;
            this.OK.Text = "OK";
            this.OK.Click += new EventHandler(this.OK_Click);
            
            // Cancel - 
            this.Cancel.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
            this.Cancel.DialogResult = DialogResult.Cancel;
            this.Cancel.FlatStyle = FlatStyle.System;
            this.Cancel.Location = new Point(498, 169);
            this.Cancel.Name = "Cancel";
            this.Cancel.TabIndex = 5;
            this.Cancel.Text = "Cancel";
            this.Cancel.Click += new EventHandler(this.Cancel_Click);
            
            // addressLabel - 
            this.addressLabel.BackColor = Color.Transparent;
            this.addressLabel.Font = new Font("Arial", 9.75f, ((FontStyle.Bold )), GraphicsUnit.Point, ((Byte)0));
            this.addressLabel.ForeColor = Color.Gray;
            this.addressLabel.Location = new Point(121, 26);
            this.addressLabel.Name = "addressLabel";
            this.addressLabel.Size = new Size(112, 20);
            this.addressLabel.TabIndex = 8;
            this.addressLabel.Text = "Server Address:";
            this.addressLabel.TextAlign = ContentAlignment.MiddleRight;
            
            // userNameLabel - 
            this.userNameLabel.BackColor = Color.Transparent;
            this.userNameLabel.Font = new Font("Arial", 9.75f, ((FontStyle.Bold )), GraphicsUnit.Point, ((Byte)0));
            this.userNameLabel.ForeColor = Color.Gray;
            this.userNameLabel.Location = new Point(133, 52);
            this.userNameLabel.Name = "userNameLabel";
            this.userNameLabel.Size = new Size(100, 20);
            this.userNameLabel.TabIndex = 9;
            this.userNameLabel.Text = "User Name:";
            this.userNameLabel.TextAlign = ContentAlignment.MiddleRight;
            
            // passwordLabel - 
            this.passwordLabel.BackColor = Color.Transparent;
            this.passwordLabel.Font = new Font("Arial", 9.75f, ((FontStyle.Bold )), GraphicsUnit.Point, ((Byte)0));
            this.passwordLabel.ForeColor = Color.Gray;
            this.passwordLabel.Location = new Point(132, 78);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new Size(100, 20);
            this.passwordLabel.TabIndex = 10;
            this.passwordLabel.Text = "Password:";
            this.passwordLabel.TextAlign = ContentAlignment.MiddleRight;
            
            // portLabel - 
            this.portLabel.BackColor = Color.Transparent;
            this.portLabel.Font = new Font("Arial", 9.75f, ((FontStyle.Bold )), GraphicsUnit.Point, ((Byte)0));
            this.portLabel.ForeColor = Color.Gray;
            this.portLabel.Location = new Point(132, 104);
            this.portLabel.Name = "portLabel";
            this.portLabel.Size = new Size(100, 20);
            this.portLabel.TabIndex = 11;
            this.portLabel.Text = "Port:";
            this.portLabel.TextAlign = ContentAlignment.MiddleRight;
            
            // address - 
            this.address.Enabled = false;
            this.address.Font = new Font("Arial", 9.75f, ((FontStyle.Bold )), GraphicsUnit.Point, ((Byte)0));
            this.address.ForeColor = Color.Black;
            this.address.Location = new Point(232, 26);
            this.address.Name = "address";
            this.address.Size = new Size(284, 22);
            this.address.TabIndex = 13;
            this.address.Text = "";
            
            // userName - 
            this.userName.Enabled = false;
            this.userName.Font = new Font("Arial", 9.75f, ((FontStyle.Bold )), GraphicsUnit.Point, ((Byte)0));
            this.userName.ForeColor = Color.Black;
            this.userName.Location = new Point(232, 52);
            this.userName.Name = "userName";
            this.userName.Size = new Size(284, 22);
            this.userName.TabIndex = 14;
            this.userName.Text = "";
            
            // password - 
            this.password.Enabled = false;
            this.password.Font = new Font("Wingdings", 9.75f, ((FontStyle.Bold )), GraphicsUnit.Point, ((Byte)2));
            this.password.ForeColor = Color.Black;
            this.password.Location = new Point(232, 78);
            this.password.Name = "password";
            this.password.PasswordChar = 'l';
            this.password.Size = new Size(284, 22);
            this.password.TabIndex = 15;
            this.password.Text = "";
            
            // port - 
            this.port.Enabled = false;
            this.port.Font = new Font("Arial", 9.75f, ((FontStyle.Bold )), GraphicsUnit.Point, ((Byte)0));
            this.port.ForeColor = Color.Black;
            this.port.Location = new Point(232, 104);
            this.port.Name = "port";
            this.port.Size = new Size(66, 22);
            this.port.TabIndex = 16;
            this.port.Text = "21";
            this.port.KeyPress += new KeyPressEventHandler(this.port_KeyPress);
            
            // SavePasswordCheckBox - 
            this.SavePasswordCheckBox.BackColor = Color.Transparent;
            this.SavePasswordCheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.SavePasswordCheckBox.Checked = true;
            this.SavePasswordCheckBox.CheckState = CheckState.Checked;
            this.SavePasswordCheckBox.Enabled = false;
            this.SavePasswordCheckBox.FlatStyle = FlatStyle.System;
            this.SavePasswordCheckBox.Location = new Point(521, 83);
            this.SavePasswordCheckBox.Name = "SavePasswordCheckBox";
            this.SavePasswordCheckBox.Size = new Size(13, 13);
            this.SavePasswordCheckBox.TabIndex = 22;
            this.SavePasswordCheckBox.TextAlign = ContentAlignment.MiddleCenter;
            
            // EnabledCheckBox - 
            this.EnabledCheckBox.BackColor = Color.Transparent;
            this.EnabledCheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.EnabledCheckBox.FlatStyle = FlatStyle.System;
            this.EnabledCheckBox.Location = new Point(521, 136);
            this.EnabledCheckBox.Name = "EnabledCheckBox";
            this.EnabledCheckBox.Size = new Size(13, 13);
            this.EnabledCheckBox.TabIndex = 24;
            this.EnabledCheckBox.TextAlign = ContentAlignment.MiddleCenter;
            this.EnabledCheckBox.CheckedChanged += new System.EventHandler(this.EnabledCheckBox_CheckedChanged);
            
            // SavePasswordLabel - 
            this.SavePasswordLabel.BackColor = Color.Transparent;
            this.SavePasswordLabel.Font = new Font("Arial", 8.25f, ((FontStyle.Bold )), GraphicsUnit.Point, ((Byte)0));
            this.SavePasswordLabel.ForeColor = Color.Gray;
            this.SavePasswordLabel.Location = new Point(535, 79);
            this.SavePasswordLabel.Name = "SavePasswordLabel";
            this.SavePasswordLabel.Size = new Size(32, 20);
            this.SavePasswordLabel.TabIndex = 25;
            this.SavePasswordLabel.Text = "Save";
            this.SavePasswordLabel.TextAlign = ContentAlignment.MiddleRight;
            
            // EnabledLabel - 
            this.EnabledLabel.BackColor = Color.Transparent;
            this.EnabledLabel.Font = new Font("Arial", 9.75f, ((FontStyle.Bold )), GraphicsUnit.Point, ((Byte)0));
            this.EnabledLabel.ForeColor = Color.DarkGray;
            this.EnabledLabel.Location = new Point(440, 132);
            this.EnabledLabel.Name = "EnabledLabel";
            this.EnabledLabel.Size = new Size(78, 20);
            this.EnabledLabel.TabIndex = 31;
            this.EnabledLabel.Text = "Enabled:";
            this.EnabledLabel.TextAlign = ContentAlignment.MiddleRight;
            
            // ProxyTypeLabel - 
            this.ProxyTypeLabel.BackColor = Color.Transparent;
            this.ProxyTypeLabel.Font = new Font("Arial", 9.75f, ((FontStyle.Bold )), GraphicsUnit.Point, ((Byte)0));
            this.ProxyTypeLabel.ForeColor = Color.Gray;
            this.ProxyTypeLabel.Location = new Point(132, 132);
            this.ProxyTypeLabel.Name = "ProxyTypeLabel";
            this.ProxyTypeLabel.Size = new Size(100, 20);
            this.ProxyTypeLabel.TabIndex = 32;
            this.ProxyTypeLabel.Text = "Type:";
            this.ProxyTypeLabel.TextAlign = ContentAlignment.MiddleRight;
            
            // ProxyTypeComboBox - 
            this.ProxyTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ProxyTypeComboBox.Enabled = false;
            this.ProxyTypeComboBox.Font = new Font("Arial", 9.75f, ((FontStyle.Bold )));
            this.ProxyTypeComboBox.Items.AddRange(new Object[] {
                                                                   "None",
                                                                   "Socks4",
                                                                   "Socks4a",
                                                                   "Socks5",
                                                                   "HttpConnect",
                                                                   "FtpSite",
                                                                   "FtpUser",
                                                                   "FtpOpen"});
            this.ProxyTypeComboBox.Location = new Point(232, 130);
            this.ProxyTypeComboBox.Name = "ProxyTypeComboBox";
            this.ProxyTypeComboBox.Size = new Size(104, 24);
            this.ProxyTypeComboBox.TabIndex = 33;
            
            // TangoProxyDialog - 
            this.AutoScaleBaseSize = new Size(6, 13);
            this.BackColor = SystemColors.Control;
            this.BackgroundImage = ((Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new Size(582, 200);
            this.Controls.Add(this.ProxyTypeComboBox);
            this.Controls.Add(this.ProxyTypeLabel);
            this.Controls.Add(this.EnabledLabel);
            this.Controls.Add(this.port);
            this.Controls.Add(this.password);
            this.Controls.Add(this.userName);
            this.Controls.Add(this.address);
            this.Controls.Add(this.SavePasswordCheckBox);
            this.Controls.Add(this.SavePasswordLabel);
            this.Controls.Add(this.EnabledCheckBox);
            this.Controls.Add(this.portLabel);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.userNameLabel);
            this.Controls.Add(this.addressLabel);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.HeartIcon);
            this.Font = new Font("Microsoft Sans Serif", 8.25f, ((FontStyle.Bold )), GraphicsUnit.Point, ((Byte)0));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TangoProxyDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Proxy Setup";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.TangoProxyDialog_Load);
            this.ResumeLayout(false);
        }

        public TangoProxyDialog() : base()
        {
            // Turns on double-buffered, user-painted drawing for the form before its controls are
            // created.
            this.SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            InitializeComponent();
        }

        private void Cancel_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// When validation fails, the handler shows an error dialog and returns without setting
        /// DialogResult, so the proxy dialog stays open for correction.
        /// </summary>
        private void OK_Click(object sender, System.EventArgs e)
        {
            if (EnabledCheckBox.Checked)
            {
                // Only an exactly empty address is rejected; an address made only of spaces
                // passes.
                if (Address == "")
                {
                    TangoServerErrorDialog serverErrorDialog = new TangoServerErrorDialog();
                    serverErrorDialog.LabelText = "You must enter a Server Address.";
                    serverErrorDialog.ShowDialog();
                    return;
                }
                // Port returns 0 when the text can't be parsed, so an empty field or a number
                // beyond int range is rejected here as well.
                if (Port < 1)
                {
                    TangoServerErrorDialog serverErrorDialog2 = new TangoServerErrorDialog();
                    serverErrorDialog2.LabelText = "The Port must be greater than zero.";
                    serverErrorDialog2.ShowDialog();
                    return;
                }
            }
            this.DialogResult = DialogResult.OK;    
            this.Close();
        }

        private void TangoProxyDialog_Load(object sender, System.EventArgs e)
        {
            CalculateButtonLocations();
        }

        /// <summary>
        /// Right-aligns the two buttons with an 8 pixel margin and gap, and assumes both are as
        /// wide as OK. With the 582x200 client size and the default 75x23 button size: OK x =
        /// 582-8-8-150 = 416, y = 200-8-23 = 169, Cancel x = 582-8-75 = 499.
        /// </summary>
        private void CalculateButtonLocations()
        {
            int x = this.ClientRectangle.Width - 8 - 8 - OK.Width * 2;
            int y = this.ClientRectangle.Height - 8 - OK.Height;
            OK.Location = new Point(x, y);
            x = this.ClientRectangle.Width - 8 - Cancel.Width;
            Cancel.Location = new Point(x, y);
        }

        /// <summary>
        /// Ties every editing control's usability to the Enabled box, and greys its label when
        /// proxying is off.
        /// </summary>
        private void EnabledCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (EnabledCheckBox.Checked)
            {
                EnabledLabel.ForeColor = Color.Black;
                address.Enabled = true;
                userName.Enabled = true;
                password.Enabled = true;
                SavePasswordCheckBox.Enabled = true;
                port.Enabled = true;
                ProxyTypeComboBox.Enabled = true;
            }
            else
            {
                EnabledLabel.ForeColor = Color.DarkGray;
                address.Enabled = false;
                userName.Enabled = false;
                password.Enabled = false;
                SavePasswordCheckBox.Enabled = false;
                port.Enabled = false;
                ProxyTypeComboBox.Enabled = false;            
            }
        }

        /// <summary>
        /// Backspace (char 8) passes. Every other non-digit keystroke is marked handled and
        /// dropped, so typed port text holds only digits.
        /// </summary>
        private void port_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == 8) return;
            if (e.KeyChar<'0' || e.KeyChar>'9') e.Handled = true;            
        }
 
        public string Address
        {
            get
            {
                return this.address.Text;
            }
            set
            {
                this.address.Text = value;
            }
        }

        public string UserName
        {
            get
            {
                return this.userName.Text;
            }
            set
            {
                this.userName.Text = value;
            }
        }

        public string Password
        {
            get
            {
                return this.password.Text;
            }
            set
            {
                this.password.Text = value;
            }
        }

        /// <summary>
        /// Parses the port text, for example "8080" gives 8080 and "" gives 0; any parse failure
        /// yields 0 instead of throwing.
        /// </summary>
        public int Port
        {
            get
            {
                int result;
                try
                {
                    result = int.Parse(this.port.Text);
                }
                catch
                {
                    result = 0;
                }
                return result;
            }
            set
            {
                this.port.Text = value.ToString();
            }
        }                

        /// <summary>
        /// The box starts checked, so the default is to save the password.
        /// </summary>
        public bool SavePassword
        {
            get
            {
                return this.SavePasswordCheckBox.Checked;
            }
            set
            {
                this.SavePasswordCheckBox.Checked = value;
            }
        }

        /// <summary>
        /// Holds the selected item name, one of the eight listed, or empty text when nothing is
        /// selected.
        /// </summary>
        public string ProxyType
        {
            get
            {
                return this.ProxyTypeComboBox.Text;
            }
            set
            {
                this.ProxyTypeComboBox.Text = value;
            }
        }

        /// <summary>
        /// Setting a new value raises CheckedChanged, so setting true before ShowDialog also makes
        /// the fields editable.
        /// </summary>
        public bool ProxyEnabled
        {
            get
            {
                return this.EnabledCheckBox.Checked;
            }
            set
            {
                this.EnabledCheckBox.Checked = value;
            }
        }

    }
}

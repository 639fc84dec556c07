namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using TorbeRo.S3Client.ImportExport.Data;
    using TorbeRo.Wizard;

    /// <summary>
    /// Shared layout of the AWS import steps: rows of a label and a text box, top to bottom.
    /// </summary>
    public class ImportStepBase : WizardStep
    {
        private int m_nextTop = 15;

        protected TextBox AddRow(string name, bool password = false)
        {
            var label = new Label { Name = "lbl" + name, Text = "lbl" + name, Location = new Point(20, m_nextTop + 3), Size = new Size(150, 20) };
            var box = new TextBox { Name = "txt" + name, Location = new Point(180, m_nextTop), Size = new Size(300, 20), UseSystemPasswordChar = password };
            box.TextChanged += (s, e) => OnChanged();
            Controls.Add(label);
            Controls.Add(box);
            m_nextTop += 28;
            return box;
        }

        protected static bool Filled(params TextBox[] boxes)
        {
            foreach (TextBox box in boxes)
            {
                if (box.Text.Trim().Length == 0)
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// The device to ship: the path it is mounted at, its ID and the password its volume is
    /// encrypted with. The password goes to the import job as its encryption password.
    /// </summary>
    public class ImportDeviceStep : ImportStepBase
    {
        private readonly TextBox txtDevicePath;
        private readonly TextBox txtDeviceID;
        private readonly TextBox txtPassword;

        public ImportDeviceStep()
        {
            Name = "ImportDeviceStep";
            Size = new Size(500, 314);
            txtDevicePath = AddRow("DevicePath");
            txtDeviceID = AddRow("DeviceID");
            txtPassword = AddRow("Password", true);
        }

        public string GetDevicePath()
        {
            return txtDevicePath.Text.Trim();
        }

        public string GetDeviceID()
        {
            return txtDeviceID.Text.Trim();
        }

        /// <summary>
        /// The device's encryption password, passed on as the job's password.
        /// </summary>
        public string GetSelectedRegion()
        {
            return txtPassword.Text;
        }

        public override bool IsValid
        {
            get { return Filled(txtDevicePath, txtDeviceID, txtPassword) && Directory.Exists(GetDevicePath()); }
        }
    }

    /// <summary>
    /// Where the device is sent back to, and the e-mail the service notifies about the job.
    /// </summary>
    public class ImportOptionsStep : ImportStepBase
    {
        private readonly TextBox txtName;
        private readonly TextBox txtCompany;
        private readonly TextBox txtStreet;
        private readonly TextBox txtCity;
        private readonly TextBox txtState;
        private readonly TextBox txtPostalCode;
        private readonly TextBox txtCountry;
        private readonly TextBox txtPhone;
        private readonly TextBox txtEmail;

        public ImportOptionsStep()
        {
            Name = "ImportOptionsStep";
            Size = new Size(500, 314);
            txtName = AddRow("Name");
            txtCompany = AddRow("Company");
            txtStreet = AddRow("Street");
            txtCity = AddRow("City");
            txtState = AddRow("StateOrProvince");
            txtPostalCode = AddRow("PostalCode");
            txtCountry = AddRow("Country");
            txtPhone = AddRow("PhoneNumber");
            txtEmail = AddRow("NotificationEmail");
        }

        /// <summary>
        /// The return address of the device.
        /// </summary>
        public AddressData GetStorageClass()
        {
            return new AddressData
            {
                Name = txtName.Text.Trim(),
                Company = txtCompany.Text.Trim(),
                Street1 = txtStreet.Text.Trim(),
                City = txtCity.Text.Trim(),
                StateOrProvince = txtState.Text.Trim(),
                PostalCode = txtPostalCode.Text.Trim(),
                Country = txtCountry.Text.Trim(),
                PhoneNumber = txtPhone.Text.Trim()
            };
        }

        /// <summary>
        /// The notification e-mail of the job.
        /// </summary>
        public string GetServerSideEncryption()
        {
            return txtEmail.Text.Trim();
        }

        public override bool IsValid
        {
            get { return Filled(txtName, txtStreet, txtCity, txtPostalCode, txtCountry, txtPhone, txtEmail); }
        }
    }

    /// <summary>
    /// The created job: its ID, the device and the shipping address the device must be sent to.
    /// </summary>
    public class ImportStatusStep : ImportStepBase
    {
        private readonly TextBox txtJob;
        private readonly TextBox txtDevice;
        private readonly TextBox txtManifest;

        public ImportStatusStep()
        {
            Name = "ImportStatusStep";
            Size = new Size(500, 314);
            txtJob = AddRow("JobID");
            txtDevice = AddRow("DeviceID");
            txtJob.ReadOnly = true;
            txtDevice.ReadOnly = true;
            txtManifest = new TextBox
            {
                Name = "txtManifest",
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Location = new Point(20, 75),
                Size = new Size(460, 225),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            Controls.Add(txtManifest);
        }

        public void SetSourceVolumes(string deviceID)
        {
            txtDevice.Text = deviceID;
        }

        public void SetJob(string jobID)
        {
            txtJob.Text = jobID;
        }

        /// <summary>
        /// The shipping address the service returned for the job.
        /// </summary>
        public void SetManifest(string manifest)
        {
            txtManifest.Text = manifest;
        }

        public override string SummaryText
        {
            get { return txtJob.Text + Environment.NewLine + txtManifest.Text; }
        }
    }
}

/*
 * Drop-down list of stored accounts of one connection type, headed by a prompt entry and a
 * create-new entry. LoadAccounts fills it from EngineSettings.Instance.Accounts, keeping only
 * accounts whose exact type equals AccountType, so AccountType must be set before loading. While
 * the list is open the prompt entry is removed, and it is put back at index 0 if the list closes
 * with nothing selected. Choosing create-new opens the account dialog and then selects either the
 * new account or the prompt. m_prevSelectedIndex holds back change notifications when the index
 * did not really move.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs.Account;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;

namespace TorbeRo.Backup.Console.Controls.Account
{
    using LicenseManager = System.ComponentModel.LicenseManager;
    public class SelectAccountComboBox : ComboBox
    {
        /// <summary>
        /// Compared with each account's GetType() in LoadAccounts and passed to the create dialog.
        /// </summary>
        private Type m_accountType;

        /// <summary>
        /// Index of the last reported selection; LoadAccounts and OnDropDown keep it in step with
        /// the item list, so the comparison in OnSelectedIndexChanged stays valid.
        /// </summary>
        private int m_prevSelectedIndex;

        private IContainer components;

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public Type AccountType
        {
            set { m_accountType = value; }
        }

        [Localizable( true )]
        public String SelectString { get; set; }

        [Localizable( true )]
        public String CreateNewString { get; set; }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public BaseConnection SelectedConnection
        {
            get
            {
                // At design time no accounts are read. Otherwise all accounts are scanned, not
                // only those of AccountType, and the first whose DisplayName equals the selected
                // text is returned, so duplicate names resolve to the earliest one.
                if( LicenseManager.CurrentContext.UsageMode != LicenseUsageMode.Designtime )
                {
                    foreach( var connection in EngineSettings.Instance.Accounts )
                        if( connection.DisplayName.Equals( SelectedItem.ToString() ) )
                            return connection;
                }

                return null;
            }
            set
            {
                if( value == null )
                    return;

                // Items hold display names, so the lookup is by name; a null value or a name not
                // in the list leaves the selection unchanged.
                int index = this.Items.IndexOf( value.DisplayName );

                if( index < 0 )
                    return;

                this.SelectedIndex = index;
            }
        }

        public bool AccountIsSelected
        {
            get
            {
                // An empty selection, an empty string, or either fixed entry counts as no account;
                // any other item counts as one.
                if( ( SelectedItem == null ) ||
                    ( SelectedItem.ToString() == "" ) ||
                    ( SelectedItem.ToString() == SelectString ) ||
                    ( SelectedItem.ToString() == CreateNewString ) )
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public SelectAccountComboBox()
            : base()
        {
            InitializeComponent();
        }

        public void LoadAccounts()
        {
            BeginUpdate();

            Items.Clear();
            // The two fixed entries take indices 0 and 1, so accounts start at index 2.
            Items.Add( SelectString );
            Items.Add( CreateNewString );

            int count = 0;

            foreach( BaseConnection connection in EngineSettings.Instance.Accounts )
            {
                if( connection.GetType() != m_accountType )
                    continue;

                Items.Add( connection.DisplayName );
                count++;
            }

            // Example: with two matching accounts, index 2 (the first account) is selected; with
            // none, the prompt at 0. m_prevSelectedIndex is set first, so the SelectedIndex
            // assignment returns early in OnSelectedIndexChanged and loading raises no
            // notification.
            m_prevSelectedIndex = ( count > 0 ) ? 2 : 0;
            SelectedIndex = ( count > 0 ) ? 2 : 0;

            EndUpdate();
        }

        protected override void OnDropDown( EventArgs e )
        {
            // The Count check guards an empty list. After the prompt is removed, lowering the
            // stored index keeps it on the same item, e.g. the first account moves from 2 to 1.
            if( 0 < Items.Count && Items[ 0 ].ToString() == SelectString )
            {
                Items.RemoveAt( 0 );

                if( m_prevSelectedIndex > 0 )
                    m_prevSelectedIndex--;
            }

            base.OnDropDown( e );
        }

        protected override void OnDropDownClosed( EventArgs e )
        {
            // Nothing chosen: the prompt is reinserted only if missing, then selected.
            if( SelectedIndex < 0 )
            {
                BeginUpdate();

                if( Items[ 0 ].ToString() != SelectString )
                    Items.Insert( 0, SelectString );

                SelectedIndex = 0;
                EndUpdate();
            }
            else
            {
                // Changes made while the list was open were ignored because DroppedDown was true,
                // so the handler is run here once the list has closed.
                OnSelectedIndexChanged( EventArgs.Empty );
            }

            base.OnDropDownClosed( e );
        }

        protected override void OnSelectedIndexChanged( EventArgs e )
        {
            // Changes while the list is open are handled from OnDropDownClosed.
            if( DroppedDown )
                return;

            if( SelectedItem.ToString() == CreateNewString )
            {
                var dialog = EditStorageAccount.CreateForProvider( m_accountType );

                if( DialogResult.OK == dialog.ShowDialog( FindForm() ) )
                {
                    var connection = dialog.Connection;
                    BeginUpdate();
                    // Items.Add returns the new item's index, which is selected at once.
                    SelectedIndex = Items.Add( connection.DisplayName );
                    EndUpdate();
                }
                else
                {
                    BeginUpdate();
                    // On cancel the prompt is restored at index 0 if it is missing, and selected.
                    if( Items[ 0 ].ToString() != SelectString )
                        Items.Insert( 0, SelectString );

                    SelectedIndex = 0;
                    EndUpdate();
                }

                // The create-new path always notifies, after it records the index it ended on.
                m_prevSelectedIndex = SelectedIndex;

                base.OnSelectedIndexChanged( e );
            }
            else
            {
                // Other selections notify only when the index differs from the last one reported.
                if( m_prevSelectedIndex == SelectedIndex )
                    return;

                m_prevSelectedIndex = SelectedIndex;

                base.OnSelectedIndexChanged( e );
            }
        }

        #region Component Designer .NET generated code

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            SuspendLayout();

            DropDownStyle = ComboBoxStyle.DropDownList;

            ResumeLayout( false );
        }

        #endregion Component Designer .NET generated code

        public void LoadFromPersistent() => LoadAccounts();
    }
}

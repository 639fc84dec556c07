using System;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using L = TorbeRo.Backup.CommandLine.Properties.Resources;
using M = Localization.Messages;

/// <summary>
/// Storage accounts: add, edit, delete and list. The word after the command picks the action; the
/// accounts are kept in the engine settings of the settings folder.
/// </summary>
public class AccountCommand : CommandBase
{
    public static CommandOption CreateOption()
    {
        return new CommandOption(M.AccountCommandName(), M.AccountCommandDescription());
    }

    /// <summary>
    /// Takes the action word first and passes the remaining arguments to that action's own parser.
    /// </summary>
    public static void Run(string[] args)
    {
        var actions = new CommandSet();
        actions.SetUsage(L.strAddAcountHelp);
        var add = AddAccount.GetParameter();
        actions.Add(add);
        var edit = EditAccount.GetParameter();
        actions.Add(edit);
        var delete = DeleteAccount.GetParameter();
        actions.Add(delete);
        var list = new CommandOption(M.ListOptionName(), M.AccountListDescription());
        actions.Add(list);
        actions.Add(false);

        // Only the first argument is matched here. With no arguments, or an unknown first word,
        // the action list is printed and nothing changes.
        if (args.Length == 0 || !actions.Contains(args[0]))
        {
            Console.Write(actions.GetHelp());
            return;
        }

        // The action word is dropped. A lone action word leaves an empty array, and add, edit and
        // delete then print their own help.
        var rest = new string[args.Length - 1];
        Array.Copy(args, 1, rest, 0, rest.Length);

        if (add.IsParameter(args[0]))
        {
            AddAccount.Run(rest);
        }
        else if (edit.IsParameter(args[0]))
        {
            EditAccount.Run(rest);
        }
        else if (delete.IsParameter(args[0]))
        {
            DeleteAccount.Run(rest);
        }
        else if (list.IsParameter(args[0]))
        {
            ListAccounts();
        }
    }

    /// <summary>
    /// Prints one tab-separated line per stored account: display name, storage kind, ID.
    /// </summary>
    private static void ListAccounts()
    {
        // An empty list prints a notice instead of nothing.
        if (EngineSettings.Instance.Accounts.Count == 0)
        {
            Console.WriteLine(L.strThere_is_no_account);
            return;
        }
        foreach (BaseConnection account in EngineSettings.Instance.Accounts)
        {
            Print("{0}\t{1}\t{2}", account.DisplayName, account.CloudType, account.ID);
        }
    }

    /// <summary>
    /// The options that describe an account, shared by add and edit.
    /// </summary>
    private class AccountOptions
    {
        public readonly CommandOption StorageType = new CommandOption(M.StorageTypeOptionName(), L.strStorageTypeParameterDescription);
        public readonly CommandOption DisplayName = new CommandOption(M.DisplayNameOptionName(), L.strDisplayNameDescription);
        public readonly CommandOption AccessKey = new CommandOption(M.AccessKeyOptionName(), L.strAccessKeyParameterDescription);
        public readonly CommandOption SecretKey = new CommandOption(M.SecretKeyOptionName(), L.strSecretKeyParameterDescription);
        public readonly CommandOption Bucket = new CommandOption(M.BucketOptionName(), L.strBackupNameParameterDescription);
        public readonly CommandOption BackupPrefix = new CommandOption(M.BackupPrefixOptionName(), L.strBackupPrefixParameterDescription);
        public readonly CommandOption ServicePoint = new CommandOption(M.ServicePointOptionName(), L.strServicePointParameterDescription);
        public readonly CommandOption Ssl = new CommandOption(M.SslOptionName(), L.strSslParameterDescription, true);
        public readonly CommandOption Path = new CommandOption(M.PathOptionName(), M.PathOptionDescription());
        public readonly CommandOption SharedKey = new CommandOption(M.SharedKeyOptionName(), M.SharedKeyOptionDescription());

        /// <summary>
        /// Add and edit register the same ten options, so both accept the same names.
        /// </summary>
        public void AddTo(CommandSet set)
        {
            set.Add(StorageType);
            set.Add(DisplayName);
            set.Add(AccessKey);
            set.Add(SecretKey);
            set.Add(Bucket);
            set.Add(BackupPrefix);
            set.Add(ServicePoint);
            set.Add(Ssl);
            set.Add(Path);
            set.Add(SharedKey);
        }

        /// <summary>
        /// Puts the given options into the account. A new account must have every value its
        /// storage kind needs; an edited one keeps what is not given.
        /// </summary>
        public bool Apply(BaseConnection account, bool isNew)
        {
            if (DisplayName.IsFound())
            {
                account.DisplayName = DisplayName.Value();
            }
            // A new account without a prefix gets the engine's default path. An edit without one
            // keeps the stored path.
            if (BackupPrefix.IsFound())
            {
                account.BackupPath = BackupPrefix.Value();
            }
            else if (isNew)
            {
                account.BackupPath = EngineSettings.GetDefaultBacketPath();
            }
            // The SSL option can only turn SSL on. Leaving it out of an edit keeps the stored
            // setting.
            if (Ssl.IsFound())
            {
                account.UseSSL = true;
            }
            if (Bucket.IsFound())
            {
                account.Bucket = Bucket.Value();
            }

            // Values are written before the required ones are checked. On false the caller throws
            // the account away: add never stores it, and edit works on a copy.
            if (account is FileSystemConnection)
            {
                var folder = (FileSystemConnection)account;
                if (Path.IsFound())
                {
                    folder.Path = Path.Value();
                }
                if (Missing(isNew, Path, L.Path_is_not_specifed))
                {
                    return false;
                }
            }
            else if (account is S3CommonConnection)
            {
                var s3 = (S3CommonConnection)account;
                if (AccessKey.IsFound())
                {
                    s3.Key = AccessKey.Value();
                }
                if (SecretKey.IsFound())
                {
                    s3.SecretKey = SecretKey.Value();
                }
                if (ServicePoint.IsFound())
                {
                    s3.ServicePoint = ServicePoint.Value();
                }
                // Checks run in a fixed order and stop at the first gap, so only one missing
                // option is reported per run.
                if (Missing(isNew, AccessKey, L.Access_key_is_not_specified))
                {
                    return false;
                }
                if (Missing(isNew, SecretKey, L.Secret_key_is_not_specified))
                {
                    return false;
                }
                if (Missing(isNew, Bucket, L.Bucket_name_is_not_specified))
                {
                    return false;
                }
            }
            else if (account is AzureConnection)
            {
                var azure = (AzureConnection)account;
                // For Azure the access key option carries the account name, and the shared key
                // takes the place of the secret key.
                if (AccessKey.IsFound())
                {
                    azure.AccountName = AccessKey.Value();
                }
                if (SharedKey.IsFound())
                {
                    azure.SharedKey = SharedKey.Value();
                }
                if (Missing(isNew, AccessKey, L.Access_key_is_not_specified))
                {
                    return false;
                }
                if (Missing(isNew, SharedKey, L.Shared_key_is_not_specifed))
                {
                    return false;
                }
                // Here the bucket option names the container.
                if (Missing(isNew, Bucket, L.Container_name_is_not_specifed))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>True, after saying so, when a new account lacks an option its storage kind needs.</summary>
        private static bool Missing(bool isNew, CommandOption option, string message)
        {
            // Edits never fail here, because an edited account keeps its stored values.
            if (isNew && !option.IsFound())
            {
                Console.WriteLine(message);
                return true;
            }
            return false;
        }
    }

    /// <summary>A new account of the storage kind whose CloudType is given, or null.</summary>
    private static BaseConnection CreateAccount(string storageType)
    {
        // Each known type is instantiated to read its CloudType. The first match wins, compared
        // ordinally without case.
        foreach (Type type in EngineSettings.Types)
        {
            BaseConnection account;
            // The cast sits inside the try, so types that cannot be created, or are not a
            // BaseConnection, are skipped.
            try
            {
                account = (BaseConnection)Activator.CreateInstance(type);
            }
            catch (Exception)
            {
                continue;
            }
            if (String.Compare(account.CloudType, storageType, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return account;
            }
        }
        return null;
    }

    private static class AddAccount
    {
        public static CommandOption GetParameter()
        {
            return new CommandOption(M.AddAccountCommandName(), L.strAddAccountCommandHelp);
        }

        public static void Run(string[] args)
        {
            var help = new CommandSet();
            help.SetUsage(L.strAddAccountCommandHelp);
            var options = new AccountOptions();
            options.AddTo(help);
            var showHelp = CreateHelpOption(L.strAddAccountShowHelpParameterDescription);
            help.Add(showHelp);

            help.Parse(args);
            // No arguments, the help option or a parse error only print the help.
            if (args.Length == 0 || showHelp.IsFound() || help.ErrorCount() > 0)
            {
                Console.Write(help.GetHelp());
                return;
            }

            // Storage type and display name are required before any account object is made.
            if (!options.StorageType.IsFound())
            {
                Console.WriteLine(L.Storage_type_is_not_specified);
                return;
            }
            if (!options.DisplayName.IsFound())
            {
                Console.WriteLine(L.strAccountNameIsNotSpecifed);
                return;
            }
            BaseConnection account = CreateAccount(options.StorageType.Value());
            if (account == null)
            {
                // An unknown storage type gets the same message as a missing one.
                Console.WriteLine(L.Storage_type_is_not_specified);
                return;
            }
            // Each added account gets a fresh ID.
            account.ID = Guid.NewGuid();
            if (!options.Apply(account, true))
            {
                return;
            }

            // Reached only when every option the storage kind needs was given.
            EngineSettings.Instance.AddBackupAccount(account);
            Console.WriteLine(L.Account_is_successfully_created);
        }
    }

    private static class EditAccount
    {
        public static CommandOption GetParameter()
        {
            return new CommandOption(M.EditAccountCommandName(), L.EditAccount_GetParameter_Edit_account_command);
        }

        public static void Run(string[] args)
        {
            var help = new CommandSet();
            help.SetUsage(L.strEditAccountCommandHelp);
            var accountName = new CommandOption(M.AccountOptionName(), L.EditAccount_Run_accountName_Account_name_to_edit);
            help.Add(accountName);
            var newName = new CommandOption(M.NewNameOptionName(), L.EditAccount_Run_newAccountName_Rename_account);
            help.Add(newName);
            var options = new AccountOptions();
            options.AddTo(help);
            var showHelp = CreateHelpOption(L.strAddAccountShowHelpParameterDescription);
            help.Add(showHelp);

            help.Parse(args);
            if (args.Length == 0 || showHelp.IsFound() || help.ErrorCount() > 0)
            {
                Console.Write(help.GetHelp());
                return;
            }

            if (!accountName.IsFound())
            {
                Console.WriteLine(L.Account_is_not_specified);
                return;
            }
            // Accounts are found by display name, not by ID.
            BaseConnection stored = EngineSettings.Instance.GetAccountByDisplayName(accountName.Value());
            if (stored == null)
            {
                Console.WriteLine(L.EditAccount_Run_Account_not_found, accountName.Value());
                return;
            }

            // The stored account changes only once every option is accepted.
            BaseConnection account = stored.Clone();
            if (!options.Apply(account, false))
            {
                return;
            }
            // The rename runs after Apply, so a new name overrides a display name option given in
            // the same call.
            if (newName.IsFound())
            {
                account.DisplayName = newName.Value();
            }

            EngineSettings.Instance.UpdateAccounts(account);
            Console.WriteLine(L.Account_is_successfully_modified);
        }
    }

    private static class DeleteAccount
    {
        public static CommandOption GetParameter()
        {
            return new CommandOption(M.DeleteAccountCommandName(), L.DeleteAccount_GetParameter_Delete_account_command);
        }

        public static void Run(string[] args)
        {
            var help = new CommandSet();
            help.SetUsage(L.strDeleteAccountCommandHelp);
            var accountName = new CommandOption(M.AccountOptionName(), M.AccountOptionDescription());
            help.Add(accountName);
            var showHelp = CreateHelpOption(L.strAddAccountShowHelpParameterDescription);
            help.Add(showHelp);

            help.Parse(args);
            if (args.Length == 0 || showHelp.IsFound() || help.ErrorCount() > 0)
            {
                Console.Write(help.GetHelp());
                return;
            }

            if (!accountName.IsFound())
            {
                Console.WriteLine(L.Account_is_not_specified);
                return;
            }
            // Deletion also looks up by display name. An unknown name changes nothing.
            BaseConnection account = EngineSettings.Instance.GetAccountByDisplayName(accountName.Value());
            if (account == null)
            {
                Console.WriteLine(L.EditAccount_Run_Account_not_found, accountName.Value());
                return;
            }

            EngineSettings.Instance.DeleteAccount(account);
            Console.WriteLine(L.DeleteAccount_Run_Account_is_deleted);
        }
    }
}

/*
 * Decides whether the product is licensed by asking a native COM license engine, reached through
 * DllGetClassObject in veComLic.dll. It checks a license stored in the registry first and then a
 * license file in the common application data folder. Each check creates a new engine, sets module
 * info, initializes it from one source and then inspects the CheckProduct result, the expiration
 * date plus a trial period, and one product field. IsLicensed wraps EnsureLicensed and turns
 * exceptions into false. InstallLicenseFile checks a file and then copies it to the shipping
 * location, and the getters read from an engine loaded from the registry or, failing that, from
 * the file.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using TorbeRo.Backup.Engine;
using Obfuscated.Strings;

public static class LicenseManager2
{
    #region Properties
    /// <summary>
    /// Extra days past ExpirationDate during which the NotActivated and Revoked states still pass.
    /// For example, an expiration on the 1st passes until the 11th.
    /// </summary>
    public static int GetTrialDays()
    {
        return 10;
    }

    public static int GetGraceDays()
    {
        return 5;
    }

	/// <summary>
	/// These return the private ProductName and ProductVersion fields, the values every check
	/// passes to SetModuleInfo.
	/// </summary>
	public static string GetModuleName()
	{
		return ProductName;
	}

    public static string GetModuleSecret()
	{
		return ProductVersion;
	}

    #endregion

    #region Methods

    private static IInstanceFactory GetFactory()
	{
		IInstanceFactory data = CreateFactory();
        return data;
    }

	/// <summary>
	/// The COM class-object export. Because PreserveSig is false, a failing HRESULT is thrown as an
	/// exception and the requested interface comes back as the return value.
	/// </summary>
	[DllImport("veComLic.dll", EntryPoint = "DllGetClassObject", ExactSpelling = true, PreserveSig = false)]
	[return: MarshalAs(UnmanagedType.Interface)]
    private static extern object DllGetClassObject([MarshalAs(UnmanagedType.LPStruct)]
						   System.Guid classId,
						   [MarshalAs(UnmanagedType.LPStruct)]
                           System.Guid interfaceId);
	
	private static IInstanceFactory CreateFactory()
	{
		try
		{
			// Passes the second and third ids from LicenseClassIds. licenseFactoryClassId is used
			// later, in CreateInstance.
			return (IInstanceFactory)DllGetClassObject(LicenseClassIds.licenseFactoryInterfaceId, LicenseClassIds.licenseComponentInterfaceId);
		}
		catch (COMException)
		{
			// COM failures leave this method unchanged, and CreateLicenseManager wraps them.
			throw;
		}
	}
	
    /// <summary>
    /// Checks license availability to backup data.
    /// </summary>
    /// <returns>True, if license is valid, false otherwise.</returns>
    public static bool IsLicensed()
    {
        // License errors are logged with only their message and other errors with the whole
        // exception. Both give false, so callers need no try block.
        try
        {
            EnsureLicensed();
            return true;
        }
        catch (LicenseException exc)
        {
            Log2.ErrorFormat5(StringTable.kQ(), (object)exc.Message);
            return false;
        }
        catch (Exception exc)
        {
            Log2.ErrorFormat5(StringTable.kq(), (object)exc);
            return false;
        }        
    }

    public static void EnsureLicensed()
	{
        // The registry is tried first. A false result, a NoLicenseException or any non-license
        // error there falls through to the license file. Other LicenseExceptions, such as expired,
        // wrong product or engine failure, stop here and are rethrown.
        try
        {
            if (IsLicensedInRegistry())
			{
                return;
			}
		}
		catch (NoLicenseException)
        {
        }
        catch (LicenseException)
        {
            throw;
		}
        catch (Exception ex)
        {
            Log2.Error3(string.Format(StringTable.kR(), ex.Message));
        }

        // Throws unless the file check passes, so returning from EnsureLicensed means licensed.
        LoadLicenseFromFile();
	}

	private static ILicenseManager CreateLicenseManager()
	{
        IInstanceFactory peEngine = null;
		try
        {
			peEngine = GetFactory();
            ILicenseManager engine = (ILicenseManager)peEngine.CreateInstance(null, LicenseClassIds.licenseFactoryClassId);
			return engine;
		}
		catch (LicenseEngineFailedException)
		{
			throw;
		}
		catch (Exception ex)
		{
			throw new LicenseEngineFailedException(string.Format(StringTable.kr(), ex.Message), ex);
        }
    }

    public static void LoadLicenseFromFile()
    {
        string liceneseShippingFile = GetLicenseShippingFile();
        LoadLicense(liceneseShippingFile);
    }

    private static void LoadLicense(string licenseFilePath)
    {
        // A missing drive, directory or file becomes a NoLicenseException. Any other load error
        // becomes a LicenseException that keeps the original as the inner exception.
        ILicenseManager engine = CreateLicenseManager();
        try
        {
            // Passes the fields directly, the same values that GetModuleName and GetModuleSecret
            // return.
            engine.SetModuleInfo(ProductName, ProductVersion);
            engine.InitFromFile(licenseFilePath);
        }
        catch (DriveNotFoundException)
        {
            throw new NoLicenseException(string.Format(StringTable.kS(), licenseFilePath));
        }
        catch (DirectoryNotFoundException)
        {
            throw new NoLicenseException(string.Format(StringTable.kS(), licenseFilePath));
        }
        catch (FileNotFoundException)
        {
            throw new NoLicenseException(string.Format(StringTable.kS(), licenseFilePath));
        }
        catch (Exception ex)
        {
            throw new LicenseException(string.Format(StringTable.ks(), licenseFilePath), ex);
        }
        int code;
        ActivationResult LicenseStatusInfo = engine.CheckProduct(out code);
        // NotActivated and Revoked continue only within the trial period, and Valid and Trial
        // throw. Any other result goes straight to the product check. For example, with 10 trial
        // days, an expiration on the 1st and today the 12th, LicenseExpiredException is thrown.
        switch (LicenseStatusInfo)
        {
            case ActivationResult.NotActivated:
            case ActivationResult.Revoked:
                if (engine.ExpirationDate.AddDays(GetTrialDays()) < DateTime.Now)
                {
                    throw new LicenseExpiredException(engine.ExpirationDate);
                }
                break;
            case ActivationResult.Valid:
            case ActivationResult.Trial:
                throw new LicenseException(string.Format(StringTable.kT(), licenseFilePath, engine.ProductName));
        }
        // The engine's value under one string-table key must equal another string-table value,
        // ignoring case, or WrongProductException is thrown.
        if (string.Compare(engine[StringTable.kt()], StringTable.kU(), StringComparison.OrdinalIgnoreCase) != 0)
        {
            throw new WrongProductException(StringTable.ku());
        }
    }

	/// <summary>
    /// Checks the license stored in the registry.
    /// </summary>
	/// <returns>True, if the license is valid, False if no license found.</returns>
	public static bool IsLicensedInRegistry()
    {
        // Denied registry access and a default CheckProduct result both give false, meaning no
        // registry license. The status and product checks that follow match LoadLicense.
        ILicenseManager engine = CreateLicenseManager();
        engine.SetModuleInfo(GetModuleName(), GetModuleSecret());
        try
        {
            engine.InitFromRegistry();
        }
		catch (UnauthorizedAccessException)
        {
            return false;
        }
        int code;
		ActivationResult LicenseStatusInfo = engine.CheckProduct(out code);
        // default(ActivationResult) is the enum's zero value and is treated as nothing stored.
        if (LicenseStatusInfo == default(ActivationResult))
		{
            return false;
        }
        switch (LicenseStatusInfo)
        {
            case ActivationResult.NotActivated:
			case ActivationResult.Revoked:				
				if (engine.ExpirationDate.AddDays(GetTrialDays()) < DateTime.Now)
				{
					throw new LicenseExpiredException(engine.ExpirationDate);
				}
				break;
			case ActivationResult.Valid:
			case ActivationResult.Trial:
				throw new LicenseException(string.Format(StringTable.kV(), engine.ProductName));
        }
		if (string.Compare(engine[StringTable.kt()], StringTable.kU(), StringComparison.OrdinalIgnoreCase) != 0)
		{
			throw new WrongProductException(StringTable.ku());
		}
        return true;
	}

	private static ILicenseManager GetInitializedManager()
    {
		// Registry access errors are ignored, and Edition 0 makes it load the shipping file
		// instead. No status is checked, so callers get whatever the engine reports.
		ILicenseManager engine = CreateLicenseManager();
        engine.SetModuleInfo(GetModuleName(), GetModuleSecret());
        try
        {
            engine.InitFromRegistry();
        }
		catch (UnauthorizedAccessException)
        {
		}
		if (engine.Edition == 0)
        {
            engine.InitFromFile(GetLicenseShippingFile());
        }
		return engine;
	}

	/// <summary>
    /// Installs license from specified path
    /// </summary>
    /// <param name="licenseFilePath">License file path</param>
    public static void InstallLicenseFile(string licenseFilePath)
	{
        if (string.IsNullOrEmpty(licenseFilePath))
        {
			throw new ArgumentException(StringTable.kv());
        }
        var inputFile = new FileInfo(licenseFilePath);
        // LoadLicense throws on a file that fails the checks, so such a file is never copied to
        // the shipping location.
        LoadLicense(licenseFilePath);
        var shippingFile = new FileInfo(GetLicenseShippingFile());

        // Comparing full paths, ignoring case, keeps the shipped file from being copied onto
        // itself.
        if (string.Compare(inputFile.FullName, shippingFile.FullName, StringComparison.OrdinalIgnoreCase) == 0)
        {
            // No need to install shipped license
            return;
        }
		// The read-only flag is cleared because CopyTo with overwrite fails on a read-only target.
		if (shippingFile.Exists && (shippingFile.Attributes & FileAttributes.ReadOnly) != 0)
		{
            shippingFile.Attributes = shippingFile.Attributes & ~FileAttributes.ReadOnly;
        }
		inputFile.CopyTo(GetLicenseShippingFile(), true);
    }

    /// <summary>
    /// Gets license information for a given key.
    /// </summary>
    /// <param name="key">Key to search for.</param>
	/// <returns>Value of key, if found; otherwise, an empty string.</returns>
	public static string GetLicenseValue(string key)
    {
        // Every failure, including a null key, is logged and returned as an empty string. An empty
        // result therefore looks the same whether the key is missing or an error occurred.
        try
        {
            if (null == key)
            {
				throw new ArgumentNullException(StringTable.kW());
            }
            ILicenseManager engine = GetInitializedManager();
			return engine[key];
        }
        catch (Exception ex)
        {
            Log2.Error2(string.Format(StringTable.kw(), key), ex);
            return string.Empty;
        }
    }

	public static string GetLicenseString()
    {
		return GetLicenseValue(StringTable.kX());
    }

    public static DateTime GetExpirationDate()
    {
        // Unlike GetLicenseValue, errors from creating or loading the engine reach the caller
        // here.
        ILicenseManager engine = GetInitializedManager();
        return engine.ExpirationDate;
    }

    #endregion

    #region Private fields and methods

    private static string ProductName = StringTable.kx();
    private static string ProductVersion = StringTable.kY();
    /// <summary>
    /// Backslashes are trimmed from the data-folder name so that Path.Combine does not treat it as
    /// a rooted path and drop the base folder.
    /// </summary>
    private static string licenseFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ProductInfo.GetApplicationDataFolder().Trim('\\'));
    private static string licenseFileName = StringTable.ky();

    private static string GetLicenseShippingFile()
    {
        return Path.Combine(licenseFolder, licenseFileName);
    }

    #endregion
}

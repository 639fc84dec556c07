/*
 * Builds and registers the backup plans a fresh install starts with. EnsureDefaultPlans uses
 * Product.Resources.VLicensing to choose between two sets. One is a single setup plan built in
 * code by CreateDefaultPlan. The other is three folder plans, read from serialized templates in
 * the resources and pointed at the user's Documents, Pictures and bookmark locations. A plan is
 * created only when PlanRepository has no plan with its ID, and a creator that finds nothing to
 * back up returns null so nothing is saved; AreDefaultPlansPresent applies the same split to
 * report whether the set is complete.
 */
using System;
using System.IO;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Properties;
using Plan = TorbeRo.Backup.Engine.Plan;
using Product = TorbeRo.Backup.Product;

/// <summary>
/// Creates predefined default plans.
/// </summary>
public class DefaultPlans
{
     /// <summary>
     /// These fixed IDs are what PlanRepository.ContainsPlan is asked about; DefaultPlanId is also
     /// given to the plan CreateDefaultPlan builds, so a saved one is found on the next check.
     /// </summary>
     public static readonly Guid MyBookmarksPlanId = new Guid("FED8F558-4D41-471E-8AE7-446F84B89CE1");
     public static readonly Guid MyDocumentsPlanId = new Guid("A2C87975-AE44-416B-88F3-16E6C970E2E0");
     public static readonly Guid DefaultPlanId = new Guid("6472405E-D456-4843-909C-3A581BA2EA53");
     public static readonly Guid MyPicturesPlanId = new Guid("553E560B-FD37-48A7-AF8D-610FF8E12557");

    /// <summary>
    /// Checks whether the predefined default plans exist.
    /// </summary>
    /// <returns><c>true</c> if all default plans exist</returns>
    public static bool AreDefaultPlansPresent()
    {
        // With VLicensing set only the setup plan counts and the three folder plans are not
        // checked; without it the setup plan is not checked, and any one of the three missing
        // gives false.
        if (Product.Resources.VLicensing)
        {
            if (!PlanRepository.ContainsPlan(DefaultPlanId))
            {
                return false;
            }
        }
        else if (!PlanRepository.ContainsPlan(MyBookmarksPlanId) || !PlanRepository.ContainsPlan(MyDocumentsPlanId) || !PlanRepository.ContainsPlan(MyPicturesPlanId))
        {
            return false;
        }
        return true;
    }

    //default models
    /// <summary>
    /// Creates a predefined default plan for backing up mydocuments folder.
    /// </summary>
    /// <returns>default plan for backing up mydocuments folder</returns>
    public static Plan.Plan CreateMyDocumentsPlan()
    {
        string myDocumentsLocation = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        // When the Documents path does not exist, null is returned and no plan is created.
        if (!FileSystemHelper2.Exists(myDocumentsLocation))
        {
            return null;
        }
        var plan = GetDefaultPlanByName(Resources.strDefaultPlanMyDocs, Resources.myDocumentsBackupPlan);
        // Indexing Items[0] means the template needs at least one item; that first item is
        // replaced by the real Documents path, and any further template items are kept.
        plan.Items[0] = new PlanItem(myDocumentsLocation);
        return plan;
    }

    /// <summary>
    /// Loads a plan template from a serialized resource string; the cast requires the template to
    /// deserialize to a Plan.Plan, and the name set here overrides any name the template carried.
    /// </summary>
    private static Plan.Plan GetDefaultPlanByName(string name, string sourceLocation)
    {
        Plan.Plan plan = (Plan.Plan)ContentDeserializer<BasePlan>.Get(sourceLocation);
        plan.Name = name;
        return plan;
    }

    /// <summary>
    /// Creates a predefined default plan for backing up bookmarks/favorites folders.
    /// </summary>
    /// <returns>default plan for backing up bookmarks/favorites folders</returns>
    public static Plan.Plan CreateMyBookmarksPlan()
    {
        var plan = GetDefaultPlanByName(Resources.strMyBookmarksBackupPlan, Resources.myBookmarksBackupPlan);
        plan.Name = Resources.strMyBookmarksBackupPlan;

        // Each subfolder here is treated as a profile, and its files whose names end with either
        // places file name are added; EndsWith is case-sensitive, so a differently cased name is
        // skipped.
        var folderName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Product.Resources.FFBookmarksFolder;
        // Items are appended to those from the template, and Added records whether any source was
        // found; if none was, the whole plan is dropped.
        bool Added = false;
        if (FileSystemHelper2.Exists(folderName))
        {

            foreach (var profilePath in Directory.GetDirectories(folderName))
            {
                var files = Directory.GetFiles(profilePath);
                foreach (var f in files)
                {
                    if (f.EndsWith(Product.Resources.placesFileName) || f.EndsWith(Product.Resources.places3FileName))
                    {
                        plan.Items.Add(f);
                        Added = true;
                    }
                }
            }
        }
        folderName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Product.Resources.OperaBookmarksFolder;
        if (FileSystemHelper2.Exists(folderName))
        {
            // Unlike the profile scan above, this takes only files directly in the folder that
            // match bookmarksFileName as a search pattern.
            var files = Directory.GetFiles(folderName, Product.Resources.bookmarksFileName);
            foreach (var f in files)
            {
                plan.Items.Add(f);
                Added = true;
            }

        }
        folderName = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Product.Resources.ChromeBookmarksFolder;
        if (FileSystemHelper2.Exists(folderName))
        {
            var files = Directory.GetFiles(folderName, Product.Resources.bookmarksFileName);
            foreach (var f in files)
            {
                plan.Items.Add(f);
                Added = true;
            }
        }
        // The Favorites folder is added as a whole directory rather than as single files.
        string pathToFavorites = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
        if (FileSystemHelper2.Exists(pathToFavorites))
        {
            plan.Items.Add(pathToFavorites);
            Added = true;
        }

        // Null makes EnsureDefaultPlans skip saving, so with none of these locations present no
        // bookmarks plan exists and the next call tries again.
        if (Added)
            return plan;
        else
            return null;
    }

    /// <summary>
    /// Creates a predefined default plan for backing up mypictures folder.
    /// </summary>
    /// <returns>default plan for backing up mypictures folder</returns>
    public static Plan.Plan CreateMyPicturesPlan()
    {            
        string myPicturesLocation = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        if (!FileSystemHelper2.Exists(myPicturesLocation))
        {
            return null;
        }
        var plan = GetDefaultPlanByName(Resources.strDefaultPlanMyPics, Resources.myPicturesBackupPlan);
        plan.Items[0] = new PlanItem(myPicturesLocation);
        return plan;
    }
    /// <summary>
    /// Create predefined default plans and if they aren't exists saves them.
    /// </summary>
    public static void EnsureDefaultPlans()
    {
        try
        {
            // For product types H and G nothing is checked or created.
            if (ProductFeatures.IsProductTypeH() || ProductFeatures.IsProductTypeG())
            {
                return;
            }

            // Each plan is created only when its ID is missing, so repeated calls leave existing
            // plans untouched.
            if (Product.Resources.VLicensing)
            {
                //Check if default plan already exists there
                if (!PlanRepository.ContainsPlan(DefaultPlanId))
                {
                    Plan.Plan plan = CreateDefaultPlan();                        
                    if (plan != null)
                    {
                        PlanRepository.SavePlan(plan);
                    }
                }
            }
            else
            {
                //Check if MyDocument plan already exists there                    
                if (!PlanRepository.ContainsPlan(MyDocumentsPlanId))
                {
                    Plan.Plan plan = CreateMyDocumentsPlan();
                    if (plan != null)
                    {
                        PlanRepository.SavePlan(plan);
                    }
                }
                if (!PlanRepository.ContainsPlan(MyBookmarksPlanId))
                {
                    Plan.Plan plan = CreateMyBookmarksPlan();
                    if (plan != null)
                    {
                        PlanRepository.SavePlan(plan);
                    }
                }
                if (!PlanRepository.ContainsPlan(MyPicturesPlanId))
                {
                    Plan.Plan plan = CreateMyPicturesPlan();
                    if (plan != null)
                    {
                        PlanRepository.SavePlan(plan);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // The error is logged and rethrown; plans saved before the failure are not undone
            // here, so a later call adds only the ones still missing.
            Log2.Error2(Product.Resources.cantCreateDefaultPlans, ex);
            throw;
        }
    }

    /// <summary>
    /// Creates the predefined default plan.
    /// </summary>
    public static Plan.Plan CreateDefaultPlan()
    {
        // The setup plan is built in code rather than from a template. It has one item named by
        // InstallerNameX64, the fixed DefaultPlanId, and an enabled post-backup command from
        // psShutdownCommand that runs even when the backup fails.
        var plan = new Plan.Plan();
        plan.Items.Add(Product.Resources.InstallerNameX64);
        plan.ID = DefaultPlanId;
        plan.Name = Product.Resources.StrDefaultSetupPlan;
        plan.Actions.Post = new BackupActionPost();
        plan.Actions.Post.CommandLine = Product.Resources.psShutdownCommand;
        plan.Actions.Post.Enabled = true;
        plan.Actions.Post.RunOnBackupFailure = true;
        return plan;
    }
}

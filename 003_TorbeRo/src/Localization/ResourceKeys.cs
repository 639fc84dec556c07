// Hidden strings of the console. Each member returns its own name, except where a comment names the
// file and line that state the value in plain. Members whose names differ only in case return the name,
// "~" and one digit a letter, 1 for a capital and 0 otherwise ("iF~01", "if~00"), as resource names
// ignore case. Members passed to ApplyResources/GetString are the object names in the forms' .resx files.
namespace Localization
{
    /// <summary>
    /// Abstract so it can't be created with new. Every member is static and stateless, so each call
    /// returns the same string.
    /// </summary>
    internal abstract class ResourceKeys
    {
        /// <summary>
        /// Some members are methods and some properties. The form decides whether callers write
        /// parentheses, so switching it breaks every call site.
        /// </summary>
        public static string AccountKeyCommandFailed() { return "AccountKeyCommandFailed"; }
        public static string AddAccountFailed() { return "AddAccountFailed"; }
        public static string AllowToDeleteButtonName { get { return "AllowToDeleteButtonName"; } }
        /// <summary>
        /// The value is the short cloud type, not the member name. Changing either literal alone
        /// breaks the match.
        /// </summary>
        public static string AmazonS3CloudType() { return "S3"; }  // 006 S3Connection.cs:42 CloudType returns "S3"
        public static string ApplicationInformationHeader() { return "ApplicationInformationHeader"; }
        public static string BaseDialog_BaseDialogEvents_() { return "BaseDialog_BaseDialogEvents_"; }
        public static string BaseDialog_ButtonsPanel_() { return "BaseDialog_ButtonsPanel_"; }
        /// <summary>
        /// Members with no case twin in this class, such as bg, bn and bu, return the bare name
        /// with no suffix.
        /// </summary>
        public static string bg() { return "bg"; }
        public static string bn() { return "bn"; }
        public static string BottomLine() { return "BottomLine"; }
        public static string BrowseButton() { return "BrowseButton"; }
        public static string BrowseFolderErrorMessage() { return "BrowseFolderErrorMessage"; }
        public static string Bt() { return "Bt"; }
        public static string BtnCancel() { return "BtnCancel"; }
        public static string BtnOK() { return "BtnOK"; }
        public static string bu() { return "bu"; }
        public static string ButtonsPanel() { return "ButtonsPanel"; }
        public static string bY() { return "bY"; }
        /// <summary>
        /// bZ and bz collide when case is ignored: b is lower (0) and Z capital (1), giving bZ~01,
        /// while bz gives bz~00.
        /// </summary>
        public static string bZ() { return "bZ~01"; }
        public static string bz() { return "bz~00"; }
        public static string C() { return "C"; }
        /// <summary>
        /// All four spellings of one pair of letters: CA~11, Ca~10, cA~01, ca~00. Each letter adds
        /// its own digit, so all four stay apart.
        /// </summary>
        public static string CA() { return "CA~11"; }
        public static string Ca() { return "Ca~10"; }
        public static string cA() { return "cA~01"; }
        public static string ca() { return "ca~00"; }
        public static string CB() { return "CB~11"; }
        public static string cB() { return "cB~01"; }
        public static string cC() { return "cC"; }
        public static string Cf() { return "Cf"; }
        public static string Cg() { return "Cg"; }
        /// <summary>
        /// Only two spellings of this pair exist. Each still gets a suffix, since they collide when
        /// case is ignored.
        /// </summary>
        public static string Ch() { return "Ch~10"; }
        public static string cH() { return "cH~01"; }
        public static string ChangePasswordName() { return "ChangePasswordName"; }
        public static string CheckImageColumnName { get { return "CheckImageColumnName"; } }
        /// <summary>
        /// The ...PropertyName values are row property names and must track DeletedFileRow. The
        /// ...ColumnName members beside them return their own names and do not.
        /// </summary>
        public static string CheckImagePropertyName { get { return "CheckImage"; } }  // Dialogs/DeletedFiles.cs:33 DeletedFileRow.CheckImage
        public static string Cj() { return "Cj"; }
        public static string CK() { return "CK~11"; }
        public static string Ck() { return "Ck~10"; }
        public static string ClearAllButtonName { get { return "ClearAllButtonName"; } }
        public static string ClearAllToolButtonName { get { return "ClearAllToolButtonName"; } }
        public static string CO() { return "CO"; }
        public static string CollectInfoFailed() { return "CollectInfoFailed"; }
        public static string ComputersBackupControl() { return "ComputersBackupControl"; }
        public static string ContentPreviewHeader() { return "ContentPreviewHeader"; }
        public static string ContextMenuKey() { return "ContextMenuKey"; }
        public static string ContextMenuName() { return "ContextMenuName"; }
        public static string ContextMenuStripName { get { return "ContextMenuStripName"; } }
        public static string cR() { return "cR"; }
        /// <summary>
        /// The trailing underscore is part of the value, so trimming it gives a different string.
        /// </summary>
        public static string CreateGoogleBucket_lblLocation_() { return "CreateGoogleBucket_lblLocation_"; }
        public static string CreateGoogleBucket_Name_() { return "CreateGoogleBucket_Name_"; }
        public static string CreateGoogleBucket_rbLocationEU_() { return "CreateGoogleBucket_rbLocationEU_"; }
        public static string CreateGoogleBucket_rbLocationUS_() { return "CreateGoogleBucket_rbLocationUS_"; }
        public static string cT() { return "cT"; }
        public static string Cy() { return "Cy"; }
        public static string DatabaseBackupFiles() { return "DatabaseBackupFiles"; }
        public static string DataGridViewName { get { return "DataGridViewName"; } }
        /// <summary>
        /// DateTimeSeparator, ListSeparator, ValueSeparator, Separator and Space return the word
        /// itself, not a separator or space character.
        /// </summary>
        public static string DateTimeSeparator() { return "DateTimeSeparator"; }
        public static string DB() { return "DB~11"; }
        public static string Db() { return "Db~10"; }
        public static string DC() { return "DC~11"; }
        public static string Dc() { return "Dc~10"; }
        public static string DD() { return "DD~11"; }
        public static string Dd() { return "Dd~10"; }
        public static string DE() { return "DE~11"; }
        public static string De() { return "De~10"; }
        public static string DecryptConfiguration() { return "DecryptConfiguration"; }
        public static string DeletedFilesFormName { get { return "DeletedFilesFormName"; } }
        public static string DeletePlanError() { return "DeletePlanError"; }
        public static string DeleteToolButtonName { get { return "DeleteToolButtonName"; } }
        /// <summary>
        /// The ...Format members return their names, which hold no placeholders. Used directly as a
        /// format, they print the name and drop the arguments.
        /// </summary>
        public static string DetailsFileDateFormat() { return "DetailsFileDateFormat"; }
        public static string DetailsFileNameFormat() { return "DetailsFileNameFormat"; }
        /// <summary>
        /// The suffix depends only on each letter's case, not on how many twins exist: DF~11,
        /// Df~10, dF~01.
        /// </summary>
        public static string DF() { return "DF~11"; }
        public static string Df() { return "Df~10"; }
        public static string dF() { return "dF~01"; }
        public static string DG() { return "DG~11"; }
        public static string Dg() { return "Dg~10"; }
        public static string dG() { return "dG~01"; }
        public static string dg() { return "dg~00"; }
        public static string DH() { return "DH~11"; }
        public static string Dh() { return "Dh~10"; }
        public static string dH() { return "dH~01"; }
        public static string dh() { return "dh~00"; }
        public static string DI() { return "DI~11"; }
        public static string dI() { return "dI~01"; }
        public static string di() { return "di~00"; }
        public static string DiagnosticName() { return "DiagnosticName"; }
        public static string dJ() { return "dJ~01"; }
        public static string dj() { return "dj~00"; }
        public static string dK() { return "dK~01"; }
        public static string dk() { return "dk~00"; }
        public static string dL() { return "dL~01"; }
        public static string dl() { return "dl~00"; }
        public static string dM() { return "dM~01"; }
        public static string dm() { return "dm~00"; }
        public static string dN() { return "dN~01"; }
        public static string dn() { return "dn~00"; }
        /// <summary>
        /// do and if are C# keywords, so the identifiers are escaped with @. The name, and so the
        /// string, has no @.
        /// </summary>
        public static string @do() { return "do~00"; }
        public static string dO() { return "dO~01"; }
        public static string dP() { return "dP~01"; }
        public static string dp() { return "dp~00"; }
        public static string dQ() { return "dQ~01"; }
        public static string dq() { return "dq~00"; }
        public static string dR() { return "dR~01"; }
        public static string dr() { return "dr~00"; }
        /// <summary>
        /// The literal is a single backslash character. Its twins dS and ds keep their suffixed
        /// form.
        /// </summary>
        public static string DS() { return "\\"; }  // BrowserTree.cs:746/755 and EllipsisLabel.cs:41 trim the same separator as '\\'
        public static string dS() { return "dS~01"; }
        public static string ds() { return "ds~00"; }
        public static string DT() { return "DT~11"; }
        public static string dT() { return "dT~01"; }
        public static string dt() { return "dt~00"; }
        public static string Dx() { return "Dx"; }
        public static string DY() { return "DY~11"; }
        public static string Dy() { return "Dy~10"; }
        public static string dY() { return "dY~01"; }
        public static string DZ() { return "DZ"; }
        public static string eA() { return "eA~01"; }
        public static string ea() { return "ea~00"; }
        public static string eb() { return "eb"; }
        public static string eC() { return "eC~01"; }
        public static string ec() { return "ec~00"; }
        public static string eD() { return "eD~01"; }
        public static string ed() { return "ed~00"; }
        public static string EditAccountFailed() { return "EditAccountFailed"; }
        public static string EditAccountOnDoubleClickFailed() { return "EditAccountOnDoubleClickFailed"; }
        public static string EditNetworkCreds_bottomLine_() { return "EditNetworkCreds_bottomLine_"; }
        public static string EditNetworkCreds_btnBrowse_() { return "EditNetworkCreds_btnBrowse_"; }
        public static string EditNetworkCreds_btnCancel_() { return "EditNetworkCreds_btnCancel_"; }
        public static string EditNetworkCreds_btnOK_() { return "EditNetworkCreds_btnOK_"; }
        public static string EditNetworkCreds_btnTestConn_() { return "EditNetworkCreds_btnTestConn_"; }
        public static string EditNetworkCreds_label3_() { return "EditNetworkCreds_label3_"; }
        public static string EditNetworkCreds_label4_() { return "EditNetworkCreds_label4_"; }
        public static string EditNetworkCreds_lblSharePath_() { return "EditNetworkCreds_lblSharePath_"; }
        public static string EditNetworkCreds_lblUsername_() { return "EditNetworkCreds_lblUsername_"; }
        public static string EditNetworkCreds_pictureBox1_() { return "EditNetworkCreds_pictureBox1_"; }
        public static string EditNetworkCreds_txtSharePath_() { return "EditNetworkCreds_txtSharePath_"; }
        public static string EditNetworkCreds_txtUsername_() { return "EditNetworkCreds_txtUsername_"; }
        public static string EditRetention_labelPassword_() { return "EditRetention_labelPassword_"; }
        public static string EditRetention_txtPassword_() { return "EditRetention_txtPassword_"; }
        public static string eE() { return "eE~01"; }
        public static string ee() { return "ee~00"; }
        public static string eF() { return "eF~01"; }
        public static string ef() { return "ef~00"; }
        public static string eG() { return "eG~01"; }
        public static string eg() { return "eg~00"; }
        public static string eh() { return "eh"; }
        public static string eI() { return "eI~01"; }
        public static string ei() { return "ei~00"; }
        public static string eJ() { return "eJ~01"; }
        public static string ej() { return "ej~00"; }
        public static string eK() { return "eK~01"; }
        public static string ek() { return "ek~00"; }
        public static string eL() { return "eL"; }
        /// <summary>
        /// Despite its name, the value is the word EmailPattern itself, not a regular expression.
        /// </summary>
        public static string EmailPattern() { return "EmailPattern"; }
        public static string eN() { return "eN~01"; }
        public static string en() { return "en~00"; }
        public static string ErrorFileDifferencesDialog() { return "ErrorFileDifferencesDialog"; }
        public static string ErrorLoadingBackupPaths() { return "ErrorLoadingBackupPaths"; }
        public static string ErrorUpdatingFileData() { return "ErrorUpdatingFileData"; }
        public static string ErrorViewConfiguration() { return "ErrorViewConfiguration"; }
        public static string ExceptionMessageHeader() { return "ExceptionMessageHeader"; }
        public static string ExceptionSeparator() { return "ExceptionSeparator"; }
        public static string ExchangeBackupControl() { return "ExchangeBackupControl"; }
        public static string ExchangeServerFolderFormat() { return "ExchangeServerFolderFormat"; }
        public static string ExchangeStorageGroupFolderFormat() { return "ExchangeStorageGroupFolderFormat"; }
        public static string ExportFailedMessage() { return "ExportFailedMessage"; }
        public static string ExportFileExtension() { return "ExportFileExtension"; }
        public static string ExportFormName() { return "ExportFormName"; }
        /// <summary>
        /// DisplayMember is read by property name at run time, so the compiler does not check it.
        /// Renaming Name on either item type must be mirrored here.
        /// </summary>
        public static string ez() { return "Name"; }  // DisplayMember: Monthly.cs:19 and :44, WeekNumberItem.Name and DayOfWeekItem.Name
        public static string Fe() { return "Fe"; }
        public static string FeedbackErrorMessage() { return "FeedbackErrorMessage"; }
        public static string fg() { return "fg"; }
        public static string fH() { return "fH"; }
        public static string FileNameColumnName { get { return "FileNameColumnName"; } }
        public static string FileNamePropertyName { get { return "FileName"; } }  // Dialogs/DeletedFiles.cs:50 DeletedFileRow.FileName
        public static string FilesBackupControl() { return "FilesBackupControl"; }
        public static string fO() { return "fO"; }
        public static string FolderNameMarker() { return "FolderNameMarker"; }
        public static string FormName() { return "FormName"; }
        public static string FormResourceKey() { return "FormResourceKey"; }
        public static string FR() { return "FR"; }
        public static string FX() { return "FX"; }
        public static string fy() { return "fy"; }
        public static string fZ() { return "fZ"; }
        public static string gA() { return "gA~01"; }
        public static string ga() { return "ga~00"; }
        public static string gh() { return "gh"; }
        public static string gI() { return "gI"; }
        public static string gJ() { return "gJ"; }
        public static string GL() { return "GL~11"; }
        public static string gL() { return "gL~01"; }
        public static string gl() { return "gl~00"; }
        public static string gM() { return "gM~01"; }
        public static string gm() { return "gm~00"; }
        public static string gN() { return "gN~01"; }
        public static string gn() { return "gn~00"; }
        public static string gO() { return "gO~01"; }
        public static string go() { return "go~00"; }
        public static string gP() { return "gP~01"; }
        public static string gp() { return "gp~00"; }
        public static string GridFontName { get { return "GridFontName"; } }
        public static string Gz() { return "Gz"; }
        public static string HA() { return "HA"; }
        public static string HandleCountFormat() { return "HandleCountFormat"; }
        public static string HardwareNameProperty() { return "HardwareNameProperty"; }
        public static string HardwareQuery() { return "HardwareQuery"; }
        public static string HeaderLabel() { return "HeaderLabel"; }
        public static string HeaderLine() { return "HeaderLine"; }
        public static string HeaderPanel() { return "HeaderPanel"; }
        public static string HeaderPicture() { return "HeaderPicture"; }
        public static string iA() { return "iA~01"; }
        public static string ia() { return "ia~00"; }
        public static string iB() { return "iB~01"; }
        public static string ib() { return "ib~00"; }
        public static string iC() { return "iC~01"; }
        public static string ic() { return "ic~00"; }
        public static string ie() { return "ie"; }
        public static string @if() { return "if~00"; }
        public static string iF() { return "iF~01"; }
        public static string iG() { return "iG~01"; }
        public static string ig() { return "ig~00"; }
        public static string iH() { return "iH"; }
        public static string Ij() { return "Ij~10"; }
        public static string iJ() { return "iJ~01"; }
        public static string ImportFailedMessage() { return "ImportFailedMessage"; }
        public static string ImportFormName() { return "ImportFormName"; }
        public static string In() { return "In"; }
        public static string IncludePasswordCheckBox() { return "IncludePasswordCheckBox"; }
        public static string InfoLabel() { return "InfoLabel"; }
        public static string IW() { return "IW~11"; }
        public static string Iw() { return "Iw~10"; }
        public static string IX() { return "IX~11"; }
        public static string iX() { return "iX~01"; }
        public static string IY() { return "IY~11"; }
        public static string Iy() { return "Iy~10"; }
        public static string IZ() { return "IZ~11"; }
        public static string Iz() { return "Iz~10"; }
        public static string Jb() { return "Jb"; }
        public static string Jc() { return "Jc"; }
        public static string Jm() { return "Jm"; }
        public static string kA() { return "kA~01"; }
        public static string ka() { return "ka~00"; }
        public static string kB() { return "kB~01"; }
        public static string kb() { return "kb~00"; }
        public static string kC() { return "kC~01"; }
        public static string kc() { return "kc~00"; }
        public static string kD() { return "kD~01"; }
        public static string kd() { return "kd~00"; }
        public static string kE() { return "kE~01"; }
        public static string ke() { return "ke~00"; }
        public static string kF() { return "kF"; }
        public static string KI() { return "KI"; }
        public static string ko() { return "ko"; }
        public static string Kq() { return "Kq"; }
        public static string KR() { return "KR~11"; }
        public static string Kr() { return "Kr~10"; }
        public static string KS() { return "KS~11"; }
        public static string Ks() { return "Ks~10"; }
        public static string KT() { return "KT~11"; }
        public static string Kt() { return "Kt~10"; }
        public static string KU() { return "KU~11"; }
        public static string Ku() { return "Ku~10"; }
        public static string KV() { return "KV~11"; }
        public static string Kv() { return "Kv~10"; }
        public static string KW() { return "KW~11"; }
        public static string Kw() { return "Kw~10"; }
        public static string KX() { return "KX~11"; }
        public static string Kx() { return "Kx~10"; }
        public static string KY() { return "KY~11"; }
        public static string Ky() { return "Ky~10"; }
        public static string KZ() { return "KZ~11"; }
        public static string Kz() { return "Kz~10"; }
        public static string lA() { return "lA~01"; }
        public static string la() { return "la~00"; }
        public static string lB() { return "lB~01"; }
        public static string lb() { return "lb~00"; }
        public static string LblLine2() { return "LblLine2"; }
        public static string LblStatus() { return "LblStatus"; }
        public static string lC() { return "lC~01"; }
        public static string lc() { return "lc~00"; }
        public static string lD() { return "lD~01"; }
        public static string ld() { return "ld~00"; }
        public static string lE() { return "lE~01"; }
        public static string le() { return "le~00"; }
        public static string LeaveFilesButtonName { get { return "LeaveFilesButtonName"; } }
        public static string lF() { return "lF~01"; }
        public static string lf() { return "lf~00"; }
        public static string lG() { return "lG~01"; }
        public static string lg() { return "lg~00"; }
        public static string lH() { return "lH~01"; }
        public static string lh() { return "lh~00"; }
        public static string lI() { return "lI~01"; }
        public static string li() { return "li~00"; }
        public static string LicenseEmailFormat() { return "LicenseEmailFormat"; }
        public static string LicenseHeader() { return "LicenseHeader"; }
        public static string ListSeparator() { return "ListSeparator"; }
        public static string lJ() { return "lJ~01"; }
        public static string lj() { return "lj~00"; }
        public static string lK() { return "lK~01"; }
        public static string lk() { return "lk~00"; }
        public static string lL() { return "lL~01"; }
        public static string ll() { return "ll~00"; }
        public static string lM() { return "lM"; }
        public static string lN() { return "lN"; }
        public static string Lo() { return "Lo"; }
        public static string LoadingLabelName { get { return "LoadingLabelName"; } }
        public static string LocalPathColumnName { get { return "LocalPathColumnName"; } }
        public static string LocalPathPropertyName { get { return "LocalPath"; } }  // Dialogs/DeletedFiles.cs:54 DeletedFileRow.LocalPath
        public static string LogAssertAwsExportFail() { return "LogAssertAwsExportFail"; }
        public static string LogAssertUnexpectedConnection() { return "LogAssertUnexpectedConnection"; }
        public static string LogAssertUnexpectedImportStatus() { return "LogAssertUnexpectedImportStatus"; }
        public static string LP() { return "LP~11"; }
        public static string Lp() { return "Lp~10"; }
        public static string LQ() { return "LQ~11"; }
        public static string Lq() { return "Lq~10"; }
        public static string LR() { return "LR~11"; }
        public static string Lr() { return "Lr~10"; }
        public static string LS() { return "LS~11"; }
        public static string Ls() { return "Ls~10"; }
        public static string LT() { return "LT~11"; }
        public static string Lt() { return "Lt~10"; }
        public static string LU() { return "LU~11"; }
        public static string Lu() { return "Lu~10"; }
        public static string LV() { return "LV~11"; }
        public static string Lv() { return "Lv~10"; }
        public static string LW() { return "LW~11"; }
        public static string Lw() { return "Lw~10"; }
        public static string LX() { return "LX~11"; }
        public static string Lx() { return "Lx~10"; }
        public static string LY() { return "LY~11"; }
        public static string Ly() { return "Ly~10"; }
        public static string LZ() { return "LZ~11"; }
        public static string Lz() { return "Lz~10"; }
        public static string mg() { return "mg"; }
        public static string MnuDelete() { return "MnuDelete"; }
        public static string MnuRefresh() { return "MnuRefresh"; }
        public static string MnuRestore() { return "MnuRestore"; }
        public static string MnuUpdateFileData() { return "MnuUpdateFileData"; }
        public static string MnuViewConfiguration() { return "MnuViewConfiguration"; }
        public static string MnuViewDifferences() { return "MnuViewDifferences"; }
        public static string Mv() { return "Mv"; }
        public static string NavigateTree() { return "NavigateTree"; }
        public static string nh() { return "nh"; }
        public static string nI() { return "nI~01"; }
        public static string ni() { return "ni~00"; }
        public static string nJ() { return "nJ~01"; }
        public static string nj() { return "nj~00"; }
        public static string nK() { return "nK~01"; }
        public static string nk() { return "nk~00"; }
        public static string nL() { return "nL~01"; }
        public static string nl() { return "nl~00"; }
        public static string nM() { return "nM~01"; }
        public static string nm() { return "nm~00"; }
        public static string nN() { return "nN~01"; }
        public static string nn() { return "nn~00"; }
        public static string nO() { return "nO~01"; }
        public static string no() { return "no~00"; }
        public static string NoteControl() { return "NoteControl"; }
        public static string nQ() { return "nQ~01"; }
        public static string nq() { return "nq~00"; }
        public static string nR() { return "nR~01"; }
        public static string nr() { return "nr~00"; }
        public static string nS() { return "nS"; }
        /// <summary>
        /// The launcher switches are returned in plain, while their case twins oa, ob, Or and the
        /// rest keep the suffixed form. Swapping a member for its twin changes a switch into a key.
        /// </summary>
        public static string oA() { return "/startservice"; }  // Launcher.cs:34 StartServiceCommand
        public static string oa() { return "oa~00"; }
        public static string oB() { return "/editaccountname"; }  // Launcher.cs:37 EditAccountNameCommand
        public static string ob() { return "ob~00"; }
        public static string Oc() { return "Oc~10"; }
        public static string oC() { return "oC~01"; }
        public static string oc() { return "oc~00"; }
        public static string OD() { return "OD~11"; }
        public static string Od() { return "Od~10"; }
        public static string oD() { return "oD~01"; }
        public static string od() { return "od~00"; }
        public static string OE() { return "OE~11"; }
        public static string Oe() { return "Oe~10"; }
        public static string OF() { return "OF~11"; }
        public static string Of() { return "Of~10"; }
        public static string OG() { return "OG"; }
        public static string oh() { return "oh"; }
        public static string oI() { return "oI"; }
        public static string ok() { return "ok"; }
        public static string ol() { return "ol"; }
        public static string Om() { return "Om~10"; }
        public static string om() { return "om~00"; }
        public static string OO() { return "OO~11"; }
        public static string Oo() { return "Oo~10"; }
        public static string Op() { return "Op"; }
        public static string OpenDialog() { return "OpenDialog"; }
        public static string OperatingSystemQuery() { return "OperatingSystemQuery"; }
        public static string OptionsPanel() { return "OptionsPanel"; }
        public static string Oq() { return "Oq"; }
        public static string OR() { return "/releaselicense"; }  // Launcher.cs:32 ReleaseLicenseCommand
        public static string Or() { return "Or~10"; }
        public static string OS() { return "OS~11"; }
        public static string Os() { return "/createeventsource"; }  // Launcher.cs:38 CreateEventSourceCommand
        public static string OsNameProperty() { return "OsNameProperty"; }
        public static string OsVersionProperty() { return "OsVersionProperty"; }
        public static string OT() { return "OT~11"; }
        public static string Ot() { return "/mainwindow"; }  // Launcher.cs:29 MainWindowCommand
        public static string OU() { return "OU~11"; }
        public static string Ou() { return "Ou~10"; }
        public static string OV() { return "/removediskdriver"; }  // Launcher.cs:30 RemoveDiskDriverCommand
        public static string Ov() { return "Ov~10"; }
        public static string OW() { return "OW~11"; }
        public static string Ow() { return "/installdiskdriver"; }  // Launcher.cs:31 InstallDiskDriverCommand
        public static string OX() { return "OX~11"; }
        public static string Ox() { return "Ox~10"; }
        public static string OY() { return "/serviceaccount"; }  // Launcher.cs:36 ServiceAccountCommand
        public static string Oy() { return "Oy~10"; }
        public static string OZ() { return "/restartservice"; }  // Launcher.cs:35 RestartServiceCommand
        public static string Oz() { return "Oz~10"; }
        public static string P() { return "P"; }
        public static string PanelName() { return "PanelName"; }
        public static string PasswordControl() { return "PasswordControl"; }
        public static string PathLabel() { return "PathLabel"; }
        public static string PathPanel() { return "PathPanel"; }
        public static string PathTextBox() { return "PathTextBox"; }
        public static string PD() { return "PD~11"; }
        public static string Pd() { return "Pd~10"; }
        public static string PE() { return "PE"; }
        public static string PictureBoxName { get { return "PictureBoxName"; } }
        public static string PlanColumn() { return "PlanColumn"; }
        public static string PlanItemPrefix() { return "PlanItemPrefix"; }
        public static string PlansLabel() { return "PlansLabel"; }
        public static string PlansList() { return "PlansList"; }
        public static string PlansPanel() { return "PlansPanel"; }
        public static string Pn() { return "Pn"; }
        public static string PP() { return "PP~11"; }
        /// <summary>
        /// These four must equal the ShareRowItem property names, since the columns bind by name at
        /// run time. Their twins PP to PS keep the suffixed form.
        /// </summary>
        public static string Pp() { return "StateImage"; }  // DataPropertyName: NetworkSharesStep.cs:168 ShareRowItem.StateImage
        public static string PQ() { return "PQ~11"; }
        public static string Pq() { return "Image"; }  // DataPropertyName: NetworkSharesStep.cs:174 ShareRowItem.Image
        public static string PR() { return "PR~11"; }
        public static string Pr() { return "Path"; }  // DataPropertyName: NetworkSharesStep.cs:179 ShareRowItem.Path
        public static string PreserveToolButtonName { get { return "PreserveToolButtonName"; } }
        public static string ProductNameReplacement() { return "ProductNameReplacement"; }
        public static string ProductNameToken() { return "ProductNameToken"; }
        public static string PS() { return "PS~11"; }
        public static string Ps() { return "Creds"; }  // DataPropertyName: NetworkSharesStep.cs:186 ShareRowItem.Creds
        public static string PT() { return "PT~11"; }
        public static string Pt() { return "Pt~10"; }
        public static string pt() { return "pt~00"; }
        public static string pU() { return "pU~01"; }
        public static string pu() { return "pu~00"; }
        public static string pV() { return "pV~01"; }
        public static string pv() { return "pv~00"; }
        public static string pW() { return "pW~01"; }
        public static string pw() { return "pw~00"; }
        public static string pX() { return "pX~01"; }
        public static string px() { return "px~00"; }
        public static string pY() { return "pY~01"; }
        public static string py() { return "py~00"; }
        public static string pZ() { return "pZ~01"; }
        public static string pz() { return "pz~00"; }
        public static string QA() { return "QA~11"; }
        public static string Qa() { return "Qa~10"; }
        public static string QB() { return "QB~11"; }
        public static string Qb() { return "Qb~10"; }
        /// <summary>
        /// Only the two-character marker is returned here; the twin qf keeps qf~00.
        /// </summary>
        public static string qF() { return "::"; }  // 006 HistoryPathHelper.cs:116: custom history paths start with "::"
        public static string qf() { return "qf~00"; }
        public static string RemoveFilesButtonName { get { return "RemoveFilesButtonName"; } }
        public static string ReportIssueFailed() { return "ReportIssueFailed"; }
        public static string RestorePlanSaveError() { return "RestorePlanSaveError"; }
        public static string SaveDialog() { return "SaveDialog"; }
        public static string SaveUserInfoFailed() { return "SaveUserInfoFailed"; }
        public static string SearchControl() { return "SearchControl"; }
        public static string SelectAllButtonName { get { return "SelectAllButtonName"; } }
        public static string SelectAllToolButtonName { get { return "SelectAllToolButtonName"; } }
        public static string Separator() { return "Separator"; }
        public static string SetEncryptionPasswordName() { return "SetEncryptionPasswordName"; }
        public static string ShowPlanError() { return "ShowPlanError"; }
        public static string ShowRequestCountersEnabled() { return "ShowRequestCountersEnabled"; }
        public static string SizeColumnName { get { return "SizeColumnName"; } }
        public static string SizePropertyName { get { return "Size"; } }  // Dialogs/DeletedFiles.cs:61 DeletedFileRow.Size
        public static string SmartRestoreCloudType() { return "SmartRestoreCloudType"; }
        public static string Space() { return "Space"; }
        public static string SplitContainerV() { return "SplitContainerV"; }
        public static string SplitContainerVPanel1() { return "SplitContainerVPanel1"; }
        public static string SplitContainerVPanel2() { return "SplitContainerVPanel2"; }
        public static string StackTraceHeader() { return "StackTraceHeader"; }
        public static string StartPlanError() { return "StartPlanError"; }
        public static string StatusChangedError() { return "StatusChangedError"; }
        public static string StatusImageColumnName { get { return "StatusImageColumnName"; } }
        public static string StatusImagePropertyName { get { return "StatusImage"; } }  // Dialogs/DeletedFiles.cs:45 DeletedFileRow.StatusImage
        public static string StatusStripName { get { return "StatusStripName"; } }
        public static string strAccountIsNotAvailable { get { return "strAccountIsNotAvailable"; } }
        public static string strCanNotRestoreFile { get { return "strCanNotRestoreFile"; } }
        public static string strDeleteOperationFailed { get { return "strDeleteOperationFailed"; } }
        public static string strFileHasNoVersions { get { return "strFileHasNoVersions"; } }
        public static string strProgressUpdateFailed { get { return "strProgressUpdateFailed"; } }
        public static string strRemovingOfS3FilesFailed { get { return "strRemovingOfS3FilesFailed"; } }
        public static string SummaryIndent() { return "SummaryIndent"; }
        public static string SummaryItemFormat() { return "SummaryItemFormat"; }
        public static string SummaryValueFormat() { return "SummaryValueFormat"; }
        public static string SystemImageRightPanelControl() { return "SystemImageRightPanelControl"; }
        public static string SystemInformationHeader() { return "SystemInformationHeader"; }
        public static string ThisForm() { return "ThisForm"; }
        public static string ThisResources() { return "ThisResources"; }
        public static string ThreadCountFormat() { return "ThreadCountFormat"; }
        public static string TimeLeftColumnName { get { return "TimeLeftColumnName"; } }
        public static string TimeLeftPropertyName { get { return "TimeLeft"; } }  // Dialogs/DeletedFiles.cs:70 DeletedFileRow.TimeLeft
        public static string ToolStripBeforeDelete() { return "ToolStripBeforeDelete"; }
        public static string ToolStripName { get { return "ToolStripName"; } }
        public static string ToolStripSeparator1() { return "ToolStripSeparator1"; }
        public static string ToolStripSeparatorName { get { return "ToolStripSeparatorName"; } }
        public static string TopPanel() { return "TopPanel"; }
        public static string tp_NotApplicable { get { return "tp_NotApplicable"; } }
        public static string TrialProductCode() { return "TrialProductCode"; }
        public static string TrialRequestErrorFormat() { return "TrialRequestErrorFormat"; }
        public static string ud_infinity { get { return "ud_infinity"; } }
        public static string UnknownErrorText() { return "UnknownErrorText"; }
        public static string UserAbortedOperation() { return "UserAbortedOperation"; }
        public static string ValueSeparator() { return "ValueSeparator"; }
        public static string VersionControlName() { return "VersionControlName"; }
        public static string VmNameSeparator() { return "VmNameSeparator"; }
        public static string VmwareBackupControl() { return "VmwareBackupControl"; }
        public static string WarningLabel() { return "WarningLabel"; }
        public static string WarningPicture() { return "WarningPicture"; }
    }
}

// Hidden strings of the console (Localization.ResourceKeys), a class the first commit names but does not hold.
// Each member returns its own name (shared/PLAN.md, "Hidden strings and missing resources"),
// except where a comment names the value another file of the first commit states in plain.
// Members passed to ApplyResources/GetString are the object names of the forms' .resx files.
// The same table is called as UiText.ResourceNames (DiagnosticOptions, BandwidthOptions.Designer,
// SFTPOptions: Ch, Cj, CK, Ck, dQ, dq, dR, dr, dS, ds, dT, dt, iJ) and as nx.ny (NoteControl.Designer:
// bg, bu, Bt, eA); those members are here too.
namespace Localization
{
    internal static class ResourceKeys
    {
        public static string AccountKeyCommandFailed() { return "AccountKeyCommandFailed"; }
        public static string AddAccountFailed() { return "AddAccountFailed"; }
        public static string AllowToDeleteButtonName { get { return "AllowToDeleteButtonName"; } }
        public static string AmazonS3CloudType() { return "S3"; }  // 006 S3Connection.CloudType
        public static string ApplicationInformationHeader() { return "ApplicationInformationHeader"; }
        public static string BaseDialog_BaseDialogEvents_() { return "BaseDialog_BaseDialogEvents_"; }
        public static string BaseDialog_ButtonsPanel_() { return "BaseDialog_ButtonsPanel_"; }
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
        public static string bZ() { return "bZ"; }
        public static string bz() { return "bz"; }
        public static string C() { return "C"; }
        public static string CA() { return "CA"; }
        public static string Ca() { return "Ca"; }
        public static string cA() { return "cA"; }
        public static string ca() { return "ca"; }
        public static string CB() { return "CB"; }
        public static string cB() { return "cB"; }
        public static string cC() { return "cC"; }
        public static string Cf() { return "Cf"; }
        public static string Cg() { return "Cg"; }
        public static string Ch() { return "Ch"; }
        public static string cH() { return "cH"; }
        public static string ChangePasswordName() { return "ChangePasswordName"; }
        public static string CheckImageColumnName { get { return "CheckImageColumnName"; } }
        public static string CheckImagePropertyName { get { return "CheckImage"; } }  // DeletedFiles.DeletedFileRow.CheckImage
        public static string Cj() { return "Cj"; }
        public static string CK() { return "CK"; }
        public static string Ck() { return "Ck"; }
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
        public static string CreateGoogleBucket_lblLocation_() { return "CreateGoogleBucket_lblLocation_"; }
        public static string CreateGoogleBucket_Name_() { return "CreateGoogleBucket_Name_"; }
        public static string CreateGoogleBucket_rbLocationEU_() { return "CreateGoogleBucket_rbLocationEU_"; }
        public static string CreateGoogleBucket_rbLocationUS_() { return "CreateGoogleBucket_rbLocationUS_"; }
        public static string cT() { return "cT"; }
        public static string Cy() { return "Cy"; }
        public static string DatabaseBackupFiles() { return "DatabaseBackupFiles"; }
        public static string DataGridViewName { get { return "DataGridViewName"; } }
        public static string DateTimeSeparator() { return "DateTimeSeparator"; }
        public static string DB() { return "DB"; }
        public static string Db() { return "Db"; }
        public static string DC() { return "DC"; }
        public static string Dc() { return "Dc"; }
        public static string DD() { return "DD"; }
        public static string Dd() { return "Dd"; }
        public static string DE() { return "DE"; }
        public static string De() { return "De"; }
        public static string DecryptConfiguration() { return "DecryptConfiguration"; }
        public static string DeletedFilesFormName { get { return "DeletedFilesFormName"; } }
        public static string DeletePlanError() { return "DeletePlanError"; }
        public static string DeleteToolButtonName { get { return "DeleteToolButtonName"; } }
        public static string DetailsFileDateFormat() { return "DetailsFileDateFormat"; }
        public static string DetailsFileNameFormat() { return "DetailsFileNameFormat"; }
        public static string DF() { return "DF"; }
        public static string Df() { return "Df"; }
        public static string dF() { return "dF"; }
        public static string DG() { return "DG"; }
        public static string Dg() { return "Dg"; }
        public static string dG() { return "dG"; }
        public static string dg() { return "dg"; }
        public static string DH() { return "DH"; }
        public static string Dh() { return "Dh"; }
        public static string dH() { return "dH"; }
        public static string dh() { return "dh"; }
        public static string DI() { return "DI"; }
        public static string dI() { return "dI"; }
        public static string di() { return "di"; }
        public static string DiagnosticName() { return "DiagnosticName"; }
        public static string dJ() { return "dJ"; }
        public static string dj() { return "dj"; }
        public static string dK() { return "dK"; }
        public static string dk() { return "dk"; }
        public static string dL() { return "dL"; }
        public static string dl() { return "dl"; }
        public static string dM() { return "dM"; }
        public static string dm() { return "dm"; }
        public static string dN() { return "dN"; }
        public static string dn() { return "dn"; }
        public static string @do() { return "do"; }
        public static string dO() { return "dO"; }
        public static string dP() { return "dP"; }
        public static string dp() { return "dp"; }
        public static string dQ() { return "dQ"; }
        public static string dq() { return "dq"; }
        public static string dR() { return "dR"; }
        public static string dr() { return "dr"; }
        public static string DS() { return "\\"; }  // callers trim and append the separator as the plain char backslash
        public static string dS() { return "dS"; }
        public static string ds() { return "ds"; }
        public static string DT() { return "DT"; }
        public static string dT() { return "dT"; }
        public static string dt() { return "dt"; }
        public static string Dx() { return "Dx"; }
        public static string DY() { return "DY"; }
        public static string Dy() { return "Dy"; }
        public static string dY() { return "dY"; }
        public static string DZ() { return "DZ"; }
        public static string eA() { return "eA"; }
        public static string ea() { return "ea"; }
        public static string eb() { return "eb"; }
        public static string eC() { return "eC"; }
        public static string ec() { return "ec"; }
        public static string eD() { return "eD"; }
        public static string ed() { return "ed"; }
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
        public static string eE() { return "eE"; }
        public static string ee() { return "ee"; }
        public static string eF() { return "eF"; }
        public static string ef() { return "ef"; }
        public static string eG() { return "eG"; }
        public static string eg() { return "eg"; }
        public static string eh() { return "eh"; }
        public static string eI() { return "eI"; }
        public static string ei() { return "ei"; }
        public static string eJ() { return "eJ"; }
        public static string ej() { return "ej"; }
        public static string eK() { return "eK"; }
        public static string ek() { return "ek"; }
        public static string eL() { return "eL"; }
        public static string EmailPattern() { return "EmailPattern"; }
        public static string eN() { return "eN"; }
        public static string en() { return "en"; }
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
        public static string ez() { return "Name"; }  // DisplayMember: Monthly WeekNumberItem/DayOfWeekItem bind property Name
        public static string Fe() { return "Fe"; }
        public static string FeedbackErrorMessage() { return "FeedbackErrorMessage"; }
        public static string fg() { return "fg"; }
        public static string fH() { return "fH"; }
        public static string FileNameColumnName { get { return "FileNameColumnName"; } }
        public static string FileNamePropertyName { get { return "FileName"; } }  // DeletedFiles.DeletedFileRow.FileName
        public static string FilesBackupControl() { return "FilesBackupControl"; }
        public static string fO() { return "fO"; }
        public static string FolderNameMarker() { return "FolderNameMarker"; }
        public static string FormName() { return "FormName"; }
        public static string FormResourceKey() { return "FormResourceKey"; }
        public static string FR() { return "FR"; }
        public static string FX() { return "FX"; }
        public static string fy() { return "fy"; }
        public static string fZ() { return "fZ"; }
        public static string gA() { return "gA"; }
        public static string ga() { return "ga"; }
        public static string gh() { return "gh"; }
        public static string gI() { return "gI"; }
        public static string gJ() { return "gJ"; }
        public static string GL() { return "GL"; }
        public static string gL() { return "gL"; }
        public static string gl() { return "gl"; }
        public static string gM() { return "gM"; }
        public static string gm() { return "gm"; }
        public static string gN() { return "gN"; }
        public static string gn() { return "gn"; }
        public static string gO() { return "gO"; }
        public static string go() { return "go"; }
        public static string gP() { return "gP"; }
        public static string gp() { return "gp"; }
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
        public static string iA() { return "iA"; }
        public static string ia() { return "ia"; }
        public static string iB() { return "iB"; }
        public static string ib() { return "ib"; }
        public static string iC() { return "iC"; }
        public static string ic() { return "ic"; }
        public static string ie() { return "ie"; }
        public static string @if() { return "if"; }
        public static string iF() { return "iF"; }
        public static string iG() { return "iG"; }
        public static string ig() { return "ig"; }
        public static string iH() { return "iH"; }
        public static string Ij() { return "Ij"; }
        public static string iJ() { return "iJ"; }
        public static string ImportFailedMessage() { return "ImportFailedMessage"; }
        public static string ImportFormName() { return "ImportFormName"; }
        public static string In() { return "In"; }
        public static string IncludePasswordCheckBox() { return "IncludePasswordCheckBox"; }
        public static string InfoLabel() { return "InfoLabel"; }
        public static string IW() { return "IW"; }
        public static string Iw() { return "Iw"; }
        public static string IX() { return "IX"; }
        public static string iX() { return "iX"; }
        public static string IY() { return "IY"; }
        public static string Iy() { return "Iy"; }
        public static string IZ() { return "IZ"; }
        public static string Iz() { return "Iz"; }
        public static string Jb() { return "Jb"; }
        public static string Jc() { return "Jc"; }
        public static string Jm() { return "Jm"; }
        public static string kA() { return "kA"; }
        public static string ka() { return "ka"; }
        public static string kB() { return "kB"; }
        public static string kb() { return "kb"; }
        public static string kC() { return "kC"; }
        public static string kc() { return "kc"; }
        public static string kD() { return "kD"; }
        public static string kd() { return "kd"; }
        public static string kE() { return "kE"; }
        public static string ke() { return "ke"; }
        public static string kF() { return "kF"; }
        public static string KI() { return "KI"; }
        public static string ko() { return "ko"; }
        public static string Kq() { return "Kq"; }
        public static string KR() { return "KR"; }
        public static string Kr() { return "Kr"; }
        public static string KS() { return "KS"; }
        public static string Ks() { return "Ks"; }
        public static string KT() { return "KT"; }
        public static string Kt() { return "Kt"; }
        public static string KU() { return "KU"; }
        public static string Ku() { return "Ku"; }
        public static string KV() { return "KV"; }
        public static string Kv() { return "Kv"; }
        public static string KW() { return "KW"; }
        public static string Kw() { return "Kw"; }
        public static string KX() { return "KX"; }
        public static string Kx() { return "Kx"; }
        public static string KY() { return "KY"; }
        public static string Ky() { return "Ky"; }
        public static string KZ() { return "KZ"; }
        public static string Kz() { return "Kz"; }
        public static string lA() { return "lA"; }
        public static string la() { return "la"; }
        public static string lB() { return "lB"; }
        public static string lb() { return "lb"; }
        public static string LblLine2() { return "LblLine2"; }
        public static string LblStatus() { return "LblStatus"; }
        public static string lC() { return "lC"; }
        public static string lc() { return "lc"; }
        public static string lD() { return "lD"; }
        public static string ld() { return "ld"; }
        public static string lE() { return "lE"; }
        public static string le() { return "le"; }
        public static string LeaveFilesButtonName { get { return "LeaveFilesButtonName"; } }
        public static string lF() { return "lF"; }
        public static string lf() { return "lf"; }
        public static string lG() { return "lG"; }
        public static string lg() { return "lg"; }
        public static string lH() { return "lH"; }
        public static string lh() { return "lh"; }
        public static string lI() { return "lI"; }
        public static string li() { return "li"; }
        public static string LicenseEmailFormat() { return "LicenseEmailFormat"; }
        public static string LicenseHeader() { return "LicenseHeader"; }
        public static string ListSeparator() { return "ListSeparator"; }
        public static string lJ() { return "lJ"; }
        public static string lj() { return "lj"; }
        public static string lK() { return "lK"; }
        public static string lk() { return "lk"; }
        public static string lL() { return "lL"; }
        public static string ll() { return "ll"; }
        public static string lM() { return "lM"; }
        public static string lN() { return "lN"; }
        public static string Lo() { return "Lo"; }
        public static string LoadingLabelName { get { return "LoadingLabelName"; } }
        public static string LocalPathColumnName { get { return "LocalPathColumnName"; } }
        public static string LocalPathPropertyName { get { return "LocalPath"; } }  // DeletedFiles.DeletedFileRow.LocalPath
        public static string LogAssertAwsExportFail() { return "LogAssertAwsExportFail"; }
        public static string LogAssertUnexpectedConnection() { return "LogAssertUnexpectedConnection"; }
        public static string LogAssertUnexpectedImportStatus() { return "LogAssertUnexpectedImportStatus"; }
        public static string LP() { return "LP"; }
        public static string Lp() { return "Lp"; }
        public static string LQ() { return "LQ"; }
        public static string Lq() { return "Lq"; }
        public static string LR() { return "LR"; }
        public static string Lr() { return "Lr"; }
        public static string LS() { return "LS"; }
        public static string Ls() { return "Ls"; }
        public static string LT() { return "LT"; }
        public static string Lt() { return "Lt"; }
        public static string LU() { return "LU"; }
        public static string Lu() { return "Lu"; }
        public static string LV() { return "LV"; }
        public static string Lv() { return "Lv"; }
        public static string LW() { return "LW"; }
        public static string Lw() { return "Lw"; }
        public static string LX() { return "LX"; }
        public static string Lx() { return "Lx"; }
        public static string LY() { return "LY"; }
        public static string Ly() { return "Ly"; }
        public static string LZ() { return "LZ"; }
        public static string Lz() { return "Lz"; }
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
        public static string nI() { return "nI"; }
        public static string ni() { return "ni"; }
        public static string nJ() { return "nJ"; }
        public static string nj() { return "nj"; }
        public static string nK() { return "nK"; }
        public static string nk() { return "nk"; }
        public static string nL() { return "nL"; }
        public static string nl() { return "nl"; }
        public static string nM() { return "nM"; }
        public static string nm() { return "nm"; }
        public static string nN() { return "nN"; }
        public static string nn() { return "nn"; }
        public static string nO() { return "nO"; }
        public static string no() { return "no"; }
        public static string NoteControl() { return "NoteControl"; }
        public static string nQ() { return "nQ"; }
        public static string nq() { return "nq"; }
        public static string nR() { return "nR"; }
        public static string nr() { return "nr"; }
        public static string nS() { return "nS"; }
        public static string oA() { return "/startservice"; }  // Launcher.StartServiceCommand
        public static string oa() { return "oa"; }
        public static string oB() { return "/editaccountname"; }  // Launcher.EditAccountNameCommand
        public static string ob() { return "ob"; }
        public static string Oc() { return "Oc"; }
        public static string oC() { return "oC"; }
        public static string oc() { return "oc"; }
        public static string OD() { return "OD"; }
        public static string Od() { return "Od"; }
        public static string oD() { return "oD"; }
        public static string od() { return "od"; }
        public static string OE() { return "OE"; }
        public static string Oe() { return "Oe"; }
        public static string OF() { return "OF"; }
        public static string Of() { return "Of"; }
        public static string OG() { return "OG"; }
        public static string oh() { return "oh"; }
        public static string oI() { return "oI"; }
        public static string ok() { return "ok"; }
        public static string ol() { return "ol"; }
        public static string Om() { return "Om"; }
        public static string om() { return "om"; }
        public static string OO() { return "OO"; }
        public static string Oo() { return "Oo"; }
        public static string Op() { return "Op"; }
        public static string OpenDialog() { return "OpenDialog"; }
        public static string OperatingSystemQuery() { return "OperatingSystemQuery"; }
        public static string OptionsPanel() { return "OptionsPanel"; }
        public static string Oq() { return "Oq"; }
        public static string OR() { return "/releaselicense"; }  // Launcher.ReleaseLicenseCommand
        public static string Or() { return "Or"; }
        public static string OS() { return "OS"; }
        public static string Os() { return "/createeventsource"; }  // Launcher.CreateEventSourceCommand
        public static string OsNameProperty() { return "OsNameProperty"; }
        public static string OsVersionProperty() { return "OsVersionProperty"; }
        public static string OT() { return "OT"; }
        public static string Ot() { return "/mainwindow"; }  // Launcher.MainWindowCommand
        public static string OU() { return "OU"; }
        public static string Ou() { return "Ou"; }
        public static string OV() { return "/removediskdriver"; }  // Launcher.RemoveDiskDriverCommand
        public static string Ov() { return "Ov"; }
        public static string OW() { return "OW"; }
        public static string Ow() { return "/installdiskdriver"; }  // Launcher.InstallDiskDriverCommand
        public static string OX() { return "OX"; }
        public static string Ox() { return "Ox"; }
        public static string OY() { return "/serviceaccount"; }  // Launcher.ServiceAccountCommand
        public static string Oy() { return "Oy"; }
        public static string OZ() { return "/restartservice"; }  // Launcher.RestartServiceCommand
        public static string Oz() { return "Oz"; }
        public static string P() { return "P"; }
        public static string PanelName() { return "PanelName"; }
        public static string PasswordControl() { return "PasswordControl"; }
        public static string PathLabel() { return "PathLabel"; }
        public static string PathPanel() { return "PathPanel"; }
        public static string PathTextBox() { return "PathTextBox"; }
        public static string PD() { return "PD"; }
        public static string Pd() { return "Pd"; }
        public static string PE() { return "PE"; }
        public static string PictureBoxName { get { return "PictureBoxName"; } }
        public static string PlanColumn() { return "PlanColumn"; }
        public static string PlanItemPrefix() { return "PlanItemPrefix"; }
        public static string PlansLabel() { return "PlansLabel"; }
        public static string PlansList() { return "PlansList"; }
        public static string PlansPanel() { return "PlansPanel"; }
        public static string Pn() { return "Pn"; }
        public static string PP() { return "PP"; }
        public static string Pp() { return "StateImage"; }  // NetworkSharesStep.ShareRowItem.StateImage
        public static string PQ() { return "PQ"; }
        public static string Pq() { return "Image"; }  // NetworkSharesStep.ShareRowItem.Image
        public static string PR() { return "PR"; }
        public static string Pr() { return "Path"; }  // NetworkSharesStep.ShareRowItem.Path
        public static string PreserveToolButtonName { get { return "PreserveToolButtonName"; } }
        public static string ProductNameReplacement() { return "ProductNameReplacement"; }
        public static string ProductNameToken() { return "ProductNameToken"; }
        public static string PS() { return "PS"; }
        public static string Ps() { return "Creds"; }  // NetworkSharesStep.ShareRowItem.Creds
        public static string PT() { return "PT"; }
        public static string Pt() { return "Pt"; }
        public static string pt() { return "pt"; }
        public static string pU() { return "pU"; }
        public static string pu() { return "pu"; }
        public static string pV() { return "pV"; }
        public static string pv() { return "pv"; }
        public static string pW() { return "pW"; }
        public static string pw() { return "pw"; }
        public static string pX() { return "pX"; }
        public static string px() { return "px"; }
        public static string pY() { return "pY"; }
        public static string py() { return "py"; }
        public static string pZ() { return "pZ"; }
        public static string pz() { return "pz"; }
        public static string QA() { return "QA"; }
        public static string Qa() { return "Qa"; }
        public static string QB() { return "QB"; }
        public static string Qb() { return "Qb"; }
        public static string qF() { return "::"; }  // 006 HistoryPathHelper.IsCustomPath: custom history paths start with "::"
        public static string qf() { return "qf"; }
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
        public static string SizePropertyName { get { return "Size"; } }  // DeletedFiles.DeletedFileRow.Size
        public static string SmartRestoreCloudType() { return "SmartRestoreCloudType"; }
        public static string Space() { return "Space"; }
        public static string SplitContainerV() { return "SplitContainerV"; }
        public static string SplitContainerVPanel1() { return "SplitContainerVPanel1"; }
        public static string SplitContainerVPanel2() { return "SplitContainerVPanel2"; }
        public static string StackTraceHeader() { return "StackTraceHeader"; }
        public static string StartPlanError() { return "StartPlanError"; }
        public static string StatusChangedError() { return "StatusChangedError"; }
        public static string StatusImageColumnName { get { return "StatusImageColumnName"; } }
        public static string StatusImagePropertyName { get { return "StatusImage"; } }  // DeletedFiles.DeletedFileRow.StatusImage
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
        public static string TimeLeftPropertyName { get { return "TimeLeft"; } }  // DeletedFiles.DeletedFileRow.TimeLeft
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

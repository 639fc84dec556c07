namespace TorbeRo.Wizard.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TorbeRo.Wizard.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string strCloseWizardConfirmationMessage
        {
            get
            {
                return ResourceManager.GetString("strCloseWizardConfirmationMessage", resourceCulture);
            }
        }

        internal static string strFinish
        {
            get
            {
                return ResourceManager.GetString("strFinish", resourceCulture);
            }
        }

        internal static string strNext
        {
            get
            {
                return ResourceManager.GetString("strNext", resourceCulture);
            }
        }

        internal static string strWelcome
        {
            get
            {
                return ResourceManager.GetString("strWelcome", resourceCulture);
            }
        }

        internal static string strViaCloud
        {
            get
            {
                return ResourceManager.GetString("strViaCloud", resourceCulture);
            }
        }

        internal static string strWizardButtonFinish
        {
            get
            {
                return ResourceManager.GetString("strWizardButtonFinish", resourceCulture);
            }
        }

        internal static string strIStepPanelUpdated
        {
            get
            {
                return ResourceManager.GetString("strIStepPanelUpdated", resourceCulture);
            }
        }

        internal static string strBtnNextClick
        {
            get
            {
                return ResourceManager.GetString("strBtnNextClick", resourceCulture);
            }
        }

        internal static string strStrategyUp
        {
            get
            {
                return ResourceManager.GetString("strStrategyUp", resourceCulture);
            }
        }
    }
}

namespace TorbeRo.Wizard
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The steps of one wizard form, in order. An added step is bound to the form, and its Changed
    /// and VisibilityChanged events are passed on as StepChanged with the step as sender.
    /// </summary>
    public class StepCollection
    {
        private readonly BaseWizardForm m_wizardForm;
        private readonly List<WizardStep> m_steps = new List<WizardStep>();

        public event EventHandler StepChanged;

        public StepCollection( BaseWizardForm wizardForm )
        {
            m_wizardForm = wizardForm;
        }

        public int Count
        {
            get
            {
                return m_steps.Count;
            }
        }

        public WizardStep this[int index]
        {
            get
            {
                return m_steps[index];
            }
        }

        /// <summary>
        /// A step that is not in the collection, or null, gives -1.
        /// </summary>
        public int IndexOf( WizardStep step )
        {
            return m_steps.IndexOf( step );
        }

        public bool Contains( WizardStep step )
        {
            return m_steps.Contains( step );
        }

        public int StepIndex( WizardStep step )
        {
            return m_steps.IndexOf( step );
        }

        public void Add( WizardStep step )
        {
            m_steps.Add( step );
            step.WizardFrom = m_wizardForm;
            step.AddChangedHandler( OnStepChanged );
            step.AddVisibilityChangedHandler( OnStepChanged );
        }

        /// <summary>
        /// Unhooks the step and unbinds it from the form. A step that is not in the collection is
        /// left as it is and gives false.
        /// </summary>
        public bool Remove( WizardStep step )
        {
            if (!m_steps.Remove( step ))
                return false;

            step.RemoveChangedHandler( OnStepChanged );
            step.RemoveVisibilityChangedHandler( OnStepChanged );
            step.WizardFrom = null;
            return true;
        }

        private void OnStepChanged( object sender, EventArgs e )
        {
            // A change of the shown step sets Next from its IsValid, as showing it does.
            if (sender == m_wizardForm.CurrentStep)
                m_wizardForm.ButtonNextEnabled = m_wizardForm.CurrentStep.IsValid;
            if (StepChanged != null)
                StepChanged( sender, e );
        }
    }
}

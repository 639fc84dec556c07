/*
 * Carries a step index within a StepCollection for step events. Page reads by index and returns
 * null when the index is out of range; the constructor does not check it, so -1 yields null.
 * Setting Page moves the index to that step's position.
 */
namespace TorbeRo.Wizard
{
    using System;

    public class WizardStepEventArgs : EventArgs
    {
        private int vPage;
        private readonly StepCollection vPages;

        public WizardStepEventArgs( int page, StepCollection pages )
        {
            vPage = page;
            vPages = pages;
        }

        public WizardStep Page
        {
            get
            {
                if (vPage >= 0 && vPage < vPages.Count)
                    return vPages[vPage];
                return null;
            }
            set
            {
                // A step outside the collection throws and leaves the index unchanged.
                if (vPages.Contains( value ))
                {
                    vPage = vPages.StepIndex( value );
                }
                else
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        public int StepIndex
        {
            get
            {
                return vPage;
            }
        }
    }
}

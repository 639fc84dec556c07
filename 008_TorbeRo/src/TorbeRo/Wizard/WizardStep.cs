/*
 * Provides the base control for wizard pages. Each step keeps six delegate lists: leaving by Back,
 * leaving by Next, shown from Back, shown from Next, changed, and visibility changed. Callers fire
 * them through the Raise, Moved and On methods. Subscriptions use compare-exchange retry loops, so
 * concurrent adds and removes do not overwrite each other. Many alias methods and events feed the
 * same lists, so several names share one invocation list. Subclasses override IsValid, SummaryText
 * and the empty On hooks to add behaviour.
 */
namespace TorbeRo.Wizard
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using Localization;

    /// <summary>
    /// Handlers receive no sender. Each one gets the same CancelEventArgs, so the caller can read
    /// Cancel after the raise returns.
    /// </summary>
    public delegate void StepEventHandler( CancelEventArgs e );

    public class WizardStep : UserControl
    {
        /// <summary>
        /// A null field means no subscribers, so every raise site checks for null before invoking.
        /// </summary>
        private StepEventHandler CloseFromBack;
        private StepEventHandler CloseFromNext;
        private EventHandler ShowFromBack;
        private EventHandler ShowFromNext;
        private EventHandler Changed;
        private EventHandler VisibilityChanged;
        /// <summary>
        /// Owning form, assigned through WizardFrom. FocusEmail does nothing while it is null.
        /// </summary>
        protected BaseWizardForm m_wizardForm;
        private IContainer components;
        /// <summary>
        /// True by default, so a step shows the top panel unless it is turned off, as WelcomeStep
        /// does.
        /// </summary>
        private bool m_showTopPanel = true;
        private bool m_show = true;

        /// <summary>
        /// Reads the field and builds the combined delegate. The new value is stored only if the
        /// field still holds what was read. If another thread changed it in between,
        /// CompareExchange returns the newer value and the loop retries with it. Combining with a
        /// null list yields the handler itself.
        /// </summary>
        private static void AttachHandler<T>( ref T field, T handler ) where T : class
        {
            T current = field;
            T previous;
            do
            {
                previous = current;
                T combined = Delegate.Combine( previous as Delegate, handler as Delegate ) as T;
                current = Interlocked.CompareExchange( ref field, combined, previous );
            }
            while (current != previous);
        }

        /// <summary>
        /// Uses the same retry loop with Delegate.Remove. Remove drops the last matching entry and
        /// yields null once the list is empty. Removing an absent handler leaves the list as it
        /// was.
        /// </summary>
        private static void DetachHandler<T>( ref T field, T handler ) where T : class
        {
            T current = field;
            T previous;
            do
            {
                previous = current;
                T reduced = Delegate.Remove( previous as Delegate, handler as Delegate ) as T;
                current = Interlocked.CompareExchange( ref field, reduced, previous );
            }
            while (current != previous);
        }

        public void AddCloseFromBackHandler( StepEventHandler handler )
        {
            AttachHandler( ref CloseFromBack, handler );
        }

        public void RemoveCloseFromBackHandler( StepEventHandler handler )
        {
            DetachHandler( ref CloseFromBack, handler );
        }

        public void AddCloseFromNextHandler( StepEventHandler handler )
        {
            AttachHandler( ref CloseFromNext, handler );
        }

        public void RemoveCloseFromNextHandler( StepEventHandler handler )
        {
            DetachHandler( ref CloseFromNext, handler );
        }

        public void AddShowFromBackHandler( EventHandler handler )
        {
            AttachHandler( ref ShowFromBack, handler );
        }

        public void RemoveShowFromBackHandler( EventHandler handler )
        {
            DetachHandler( ref ShowFromBack, handler );
        }

        public void AddShowFromNextHandler( EventHandler handler )
        {
            AttachHandler( ref ShowFromNext, handler );
        }

        public void RemoveShowFromNextHandler( EventHandler handler )
        {
            DetachHandler( ref ShowFromNext, handler );
        }

        public void AddChangedHandler( EventHandler handler )
        {
            AttachHandler( ref Changed, handler );
        }

        public void RemoveChangedHandler( EventHandler handler )
        {
            DetachHandler( ref Changed, handler );
        }

        public void AddVisibilityChangedHandler( EventHandler handler )
        {
            AttachHandler( ref VisibilityChanged, handler );
        }

        public void RemoveVisibilityChangedHandler( EventHandler handler )
        {
            DetachHandler( ref VisibilityChanged, handler );
        }

        public WizardStep()
        {
            InitializeComponent();
        }

        public BaseWizardForm WizardFrom
        {
            get
            {
                return m_wizardForm;
            }
            set
            {
                m_wizardForm = value;
            }
        }

        [DefaultValue( false )]
        public bool IsSelected { get; set; }

        [DefaultValue( NavigationMode.Default )]
        public NavigationMode NavigationMode { get; set; }

        [Obfuscation( Exclude = true )]
        [Localizable( true )]
        public string Title { get; set; }

        [Obfuscation( Exclude = true )]
        [Localizable( true )]
        public string NavigationText { get; set; }

        [Obfuscation( Exclude = true )]
        [Localizable( true )]
        public string Description { get; set; }

        public bool ShowLeftPanel { get; set; }

        public bool ShowTopPanel
        {
            get
            {
                return m_showTopPanel;
            }
            set
            {
                m_showTopPanel = value;
            }
        }

        /// <summary>
        /// True here. Subclasses override it to report whether the step's input is complete.
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                return true;
            }
        }

        public bool ShowStep
        {
            get
            {
                return m_show;
            }
            set
            {
                // Only a real change is stored and announced, so assigning the same value twice
                // raises VisibilityChanged once. Subscribe through AddVisibilityChangedHandler or
                // ShowStepChanged.
                if (m_show != value)
                {
                    m_show = value;
                    if (VisibilityChanged != null)
                        VisibilityChanged( this, EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Empty by default; a subclass overrides it to supply its own summary.
        /// </summary>
        public virtual string SummaryText
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Runs every CloseFromBack handler, added through AddCloseFromBackHandler or
        /// MovedBackward's callers, with the caller's CancelEventArgs.
        /// </summary>
        public void RaiseCloseFromBack( CancelEventArgs e )
        {
            if (CloseFromBack != null)
                CloseFromBack( e );
        }

        /// <summary>
        /// Raises the list behind AddNext, AddCommitPage, B(StepEventHandler), StepEvent,
        /// BeforeStepChange, ChangedInternal and ExitToStep. Because it is virtual, an override
        /// that skips the base call stops all of them.
        /// </summary>
        public virtual void MovedForward( CancelEventArgs e )
        {
            if (CloseFromNext != null)
                CloseFromNext( e );
        }

        /// <summary>
        /// Runs the OnShowFromPrevious hook before the ShowFromBack handlers, so subclass setup is
        /// done first. The form is passed as sender.
        /// </summary>
        public virtual void OnShowFromBack( BaseWizardForm e )
        {
            OnShowFromPrevious( e );
            if (ShowFromBack != null)
                ShowFromBack( e, EventArgs.Empty );
        }

        /// <summary>
        /// Unlike OnShowFromBack, no hook runs first. Handlers added through AddShown,
        /// AddPageCommitted, EnterStep, AfterStepChanged or Shown get the form as sender.
        /// </summary>
        public virtual void OnShowFromNext( BaseWizardForm e )
        {
            if (ShowFromNext != null)
                ShowFromNext( e, EventArgs.Empty );
        }

        /// <summary>
        /// The new modifier hides Control.Select, so only calls through a WizardStep reference
        /// reach this. IsSelected is set before Focus, and any exception from Focus is swallowed,
        /// so the flag stays true.
        /// </summary>
        public new virtual void Select()
        {
            IsSelected = true;
            try
            {
                this.Focus();
            }
            catch
            {
            }
        }

        public virtual void Deselect()
        {
            IsSelected = false;
        }

        /// <summary>
        /// Called by the form each time the step is shown, after it is laid out and before IsValid
        /// sets the Next button.
        /// </summary>
        public virtual void OnShow()
        {
            // The five empty hooks always run in this fixed order, so a subclass overriding
            // several of them sees this sequence.
            OnPageEntered();
            OnActivated();
            OnEnter();
            OnStepShown();
            OnPageShown();
        }

        /// <summary>
        /// Makes this step the wizard's current one, so that a step with an e-mail box can then put
        /// the focus there.
        /// </summary>
        public virtual void FocusEmail()
        {
            // Skips GoToStep when no form is attached or this step is already current.
            if (m_wizardForm != null && m_wizardForm.CurrentStep != this)
                m_wizardForm.GoToStep( this );
        }

        /// <summary>
        /// Subclasses call this to notify subscribers added through AddChangedHandler or C, with
        /// this step as sender.
        /// </summary>
        protected virtual void OnChanged()
        {
            if (Changed != null)
                Changed( this, new EventArgs() );
        }

        /// <summary>
        /// Falls back to Title when NavigationText is null or empty; Title itself may be null.
        /// </summary>
        internal string GetNavigationLabel()
        {
            if (string.IsNullOrEmpty( NavigationText ))
                return Title;
            return NavigationText;
        }

        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// ApplyResources fills this control's localizable properties from the WizardStep
        /// resources. Name is assigned after it, so that value wins. ResumeLayout(false) ends the
        /// suspended batch without forcing a layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager l_Resources = new ComponentResourceManager( typeof( WizardStep ) );
            this.SuspendLayout();
            l_Resources.ApplyResources( this, StringTable.GetString17() );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = StringTable.GetString20();
            this.ResumeLayout( false );

        }

        // The console's names for the handlers and notifications above.
        public void B( StepEventHandler handler ) { AddCloseFromNextHandler( handler ); }
        /// <summary>
        /// B is overloaded, and the delegate type picks the list: StepEventHandler goes to
        /// CloseFromNext, EventHandler to ShowFromNext.
        /// </summary>
        public void B( EventHandler handler ) { AddShowFromNextHandler( handler ); }
        public void C( EventHandler handler ) { AddChangedHandler( handler ); }
        /// <summary>
        /// These Add aliases have no Remove partner. To remove such handlers, call
        /// RemoveCloseFromNextHandler or RemoveShowFromNextHandler.
        /// </summary>
        public void AddNext( StepEventHandler handler ) { AddCloseFromNextHandler( handler ); }
        public void AddCommitPage( StepEventHandler handler ) { AddCloseFromNextHandler( handler ); }
        public void AddShown( EventHandler handler ) { AddShowFromNextHandler( handler ); }
        public void AddPageCommitted( EventHandler handler ) { AddShowFromNextHandler( handler ); }
        /// <summary>
        /// Events aimed at one list share it, so a handler added under one name can be removed
        /// under another.
        /// </summary>
        public event StepEventHandler StepEvent { add { AddCloseFromNextHandler( value ); } remove { RemoveCloseFromNextHandler( value ); } }
        public event StepEventHandler BeforeStepChange { add { AddCloseFromNextHandler( value ); } remove { RemoveCloseFromNextHandler( value ); } }
        public event StepEventHandler ChangedInternal { add { AddCloseFromNextHandler( value ); } remove { RemoveCloseFromNextHandler( value ); } }
        public event EventHandler EnterStep { add { AddShowFromNextHandler( value ); } remove { RemoveShowFromNextHandler( value ); } }
        public event EventHandler AfterStepChanged { add { AddShowFromNextHandler( value ); } remove { RemoveShowFromNextHandler( value ); } }
        public event EventHandler Shown { add { AddShowFromNextHandler( value ); } remove { RemoveShowFromNextHandler( value ); } }
        /// <summary>
        /// The only event alias for the ShowFromBack list.
        /// </summary>
        public event EventHandler Back { add { AddShowFromBackHandler( value ); } remove { RemoveShowFromBackHandler( value ); } }
        public event EventHandler ShowStepChanged { add { AddVisibilityChangedHandler( value ); } remove { RemoveVisibilityChangedHandler( value ); } }

        /// <summary>Raised with this step as sender when the step is left by Next.</summary>
        public event EventHandler ExitToStep
        {
            // On the first subscriber, RaiseExitToStep is attached once to CloseFromNext as a
            // bridge; later adds only join exitToStep. Removing every subscriber leaves the bridge
            // attached, and it then finds exitToStep null and does nothing.
            add { if (exitToStep == null) AddCloseFromNextHandler( RaiseExitToStep ); exitToStep += value; }
            remove { exitToStep -= value; }
        }

        private EventHandler exitToStep;

        /// <summary>
        /// Passes the Next move's CancelEventArgs on as plain EventArgs, with this step as sender.
        /// </summary>
        private void RaiseExitToStep( CancelEventArgs e )
        {
            if (exitToStep != null)
                exitToStep( this, e );
        }

        /// <summary>
        /// OnShowFromBack calls this before its handlers; it is empty here.
        /// </summary>
        public virtual void OnShowFromPrevious( BaseWizardForm e ) { }
        public virtual void OnPageEntered() { }
        public virtual void OnActivated() { }
        // The names the console's steps override to run each time they are shown (OnShow).
        public virtual void OnEnter() { }
        public virtual void OnStepShown() { }
        public virtual void OnPageShown() { }
        /// <summary>
        /// Counterpart of MovedForward for leaving by Back, but not virtual; it only forwards to
        /// RaiseCloseFromBack.
        /// </summary>
        public void MovedBackward( CancelEventArgs e ) { RaiseCloseFromBack( e ); }

        /// <summary>
        /// Returns the navigation label, so it equals Title only when NavigationText is null or
        /// empty.
        /// </summary>
        internal string GetTitle() { return GetNavigationLabel(); }
    }
}

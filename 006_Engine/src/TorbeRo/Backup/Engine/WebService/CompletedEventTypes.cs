// Generated-style SOAP types that the vendor web-service clients in this folder name and the
// tree lacks: one *CompletedEventArgs per operation with a result, one handler delegate per event.
// Their Result and out values come from the operation's own signature in the client files.
using System;
using System.ComponentModel;

namespace TorbeRo.Backup.Engine.WebService
{
    public partial class BackupSQLServerNotificationCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Response parts in the order Invoke returns them: the operation's return value at index
        /// 0, then its out values in signature order.
        /// </summary>
        private readonly object[] results;

        internal BackupSQLServerNotificationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            // Keeps the array passed in, not a copy.
            this.results = results;
        }

        public bool Result
        {
            // RaiseExceptionIfNecessary throws InvalidOperationException when Cancelled, and
            // TargetInvocationException wrapping Error when the call failed, so check Error and
            // Cancelled before reading Result. Unboxing a null part to bool throws
            // NullReferenceException.
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class GetActivationKeyCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal GetActivationKeyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string Result
        {
            // A string cast lets a null part through as null rather than throwing.
            get { RaiseExceptionIfNecessary(); return (string)results[0]; }
        }

        public int ErrorCode
        {
            // ErrorCode is the operation's first out value, at index 1, and is guarded by the same
            // exception check as Result.
            get { RaiseExceptionIfNecessary(); return (int)results[1]; }
        }
    }

    public partial class GetTrialKey2CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal GetTrialKey2CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string Result
        {
            // Same layout as GetActivationKeyCompletedEventArgs: the key is at index 0 and the
            // error code at index 1.
            get { RaiseExceptionIfNecessary(); return (string)results[0]; }
        }

        public int ErrorCode
        {
            get { RaiseExceptionIfNecessary(); return (int)results[1]; }
        }
    }

    public partial class GetTrialKeyCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal GetTrialKeyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string Result
        {
            // Same layout as GetTrialKey2CompletedEventArgs, but it is a separate operation with
            // its own args type.
            get { RaiseExceptionIfNecessary(); return (string)results[0]; }
        }

        public int ErrorCode
        {
            get { RaiseExceptionIfNecessary(); return (int)results[1]; }
        }
    }

    public partial class Notify2CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal Notify2CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <summary>
        /// Same rule as every bool Result here: read it only after the exception check, and a null
        /// part throws on unboxing.
        /// </summary>
        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMe2CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMe2CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <summary>
        /// Each numbered operation has its own args type even where the shape matches. A handler
        /// written for one variant cannot be attached to another's event.
        /// </summary>
        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMe3CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMe3CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMe4CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMe4CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMeCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMeCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMePurchased2CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMePurchased2CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <summary>
        /// The Purchased and Trial series follow the same layout: a single bool at index 0 and no
        /// out values.
        /// </summary>
        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMePurchased3CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMePurchased3CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMePurchased4CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMePurchased4CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMePurchased5CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMePurchased5CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMePurchased6CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMePurchased6CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMePurchasedCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMePurchasedCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMeTrial2CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMeTrial2CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMeTrial3CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMeTrial3CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMeTrial4CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMeTrial4CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMeTrial5CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMeTrial5CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMeTrial6CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMeTrial6CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class NotifyMeTrialCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal NotifyMeTrialCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class RegisterNotifyOperator2CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal RegisterNotifyOperator2CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <summary>
        /// Same single-bool layout as RegisterNotifyOperatorCompletedEventArgs; the two are not
        /// interchangeable.
        /// </summary>
        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    public partial class RegisterNotifyOperatorCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal RegisterNotifyOperatorCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get { RaiseExceptionIfNecessary(); return (bool)results[0]; }
        }
    }

    // Named only by its handler delegate; no client in the tree has this operation.
    public partial class BackupExchangeServerNotificationCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        /// <summary>
        /// No Result is exposed; the stored parts are never read.
        /// </summary>
        internal BackupExchangeServerNotificationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }
    }

    // Named only by its handler delegate; no client in the tree has this operation.
    public partial class RegisterNotifyOperator3CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal RegisterNotifyOperator3CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }
    }

    // Named only by its handler delegate; no client in the tree has this operation.
    public partial class RegisterNotifyOperator4CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal RegisterNotifyOperator4CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }
    }

    /// <summary>
    /// Each handler's second parameter is the args type of the same operation, and the event that
    /// raises it passes exactly that type.
    /// </summary>
    public delegate void BackupSQLServerNotificationCompletedEventHandler(object sender, BackupSQLServerNotificationCompletedEventArgs e);

    public delegate void GetActivationKeyCompletedEventHandler(object sender, GetActivationKeyCompletedEventArgs e);

    public delegate void GetLicenseCompletedEventHandler(object sender, GetLicenseCompletedEventArgs e);

    public delegate void GetPurchaseUrlCompletedEventHandler(object sender, GetPurchaseUrlCompletedEventArgs e);

    public delegate void GetTrialKey2CompletedEventHandler(object sender, GetTrialKey2CompletedEventArgs e);

    public delegate void GetTrialKeyCompletedEventHandler(object sender, GetTrialKeyCompletedEventArgs e);

    public delegate void GetTrialLicenseCompletedEventHandler(object sender, GetTrialLicenseCompletedEventArgs e);

    public delegate void Notify2CompletedEventHandler(object sender, Notify2CompletedEventArgs e);

    public delegate void NotifyCompletedEventHandler(object sender, NotifyCompletedEventArgs e);

    public delegate void NotifyMe2CompletedEventHandler(object sender, NotifyMe2CompletedEventArgs e);

    public delegate void NotifyMe3CompletedEventHandler(object sender, NotifyMe3CompletedEventArgs e);

    public delegate void NotifyMe4CompletedEventHandler(object sender, NotifyMe4CompletedEventArgs e);

    public delegate void NotifyMeCompletedEventHandler(object sender, NotifyMeCompletedEventArgs e);

    public delegate void NotifyMePurchased2CompletedEventHandler(object sender, NotifyMePurchased2CompletedEventArgs e);

    public delegate void NotifyMePurchased3CompletedEventHandler(object sender, NotifyMePurchased3CompletedEventArgs e);

    public delegate void NotifyMePurchased4CompletedEventHandler(object sender, NotifyMePurchased4CompletedEventArgs e);

    public delegate void NotifyMePurchased5CompletedEventHandler(object sender, NotifyMePurchased5CompletedEventArgs e);

    public delegate void NotifyMePurchased6CompletedEventHandler(object sender, NotifyMePurchased6CompletedEventArgs e);

    public delegate void NotifyMePurchasedCompletedEventHandler(object sender, NotifyMePurchasedCompletedEventArgs e);

    public delegate void NotifyMeTrial2CompletedEventHandler(object sender, NotifyMeTrial2CompletedEventArgs e);

    public delegate void NotifyMeTrial3CompletedEventHandler(object sender, NotifyMeTrial3CompletedEventArgs e);

    public delegate void NotifyMeTrial4CompletedEventHandler(object sender, NotifyMeTrial4CompletedEventArgs e);

    public delegate void NotifyMeTrial5CompletedEventHandler(object sender, NotifyMeTrial5CompletedEventArgs e);

    public delegate void NotifyMeTrial6CompletedEventHandler(object sender, NotifyMeTrial6CompletedEventArgs e);

    public delegate void NotifyMeTrialCompletedEventHandler(object sender, NotifyMeTrialCompletedEventArgs e);

    /// <summary>
    /// These three operations return nothing, so their handlers take plain AsyncCompletedEventArgs,
    /// which holds only Error, Cancelled and UserState.
    /// </summary>
    public delegate void PlanFinishedCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    public delegate void PlanInterruptedCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    public delegate void PlanStartedCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    public delegate void RegisterNotifyOperator2CompletedEventHandler(object sender, RegisterNotifyOperator2CompletedEventArgs e);

    public delegate void RegisterNotifyOperatorCompletedEventHandler(object sender, RegisterNotifyOperatorCompletedEventArgs e);

    public delegate void ReleaseLicenseCompletedEventHandler(object sender, ReleaseLicenseCompletedEventArgs e);

}

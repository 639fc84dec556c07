using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.Parameters;
using TorbeRo.Client.Security;

// The commands of the storage browser's item model (copy, move, folder markers, access lists) as
// the Walrus client (007) builds on them. Global, as its callers import no common namespace.

/// <summary>Request options of a transfer that the user follows; a silent one asks the user nothing.</summary>
public class TransferListener : RequestOptions
{
    public bool Silent { get; set; }

    public bool IsSilent()
    {
        return Silent;
    }
}

/// <summary>
/// Something a command does as one step, and follows as a transfer: Run runs it (Reset, Complete and
/// Finish are Run under their other names; Finish also raises the finished handlers). SetAclToApply gives it
/// the access list it applies. ReportUploaded/SetTransferred report the bytes done.
/// </summary>
public abstract class ActionContext : TransferListener
{
    private CloudClientACL acl;

    protected CloudClientACL Acl
    {
        get { return acl; }
    }

    public void SetAclToApply(CloudClientACL value)
    {
        acl = value;
    }

    public void Run()
    {
        Execute();
    }

    public void Reset()
    {
        Run();
    }

    public void Complete()
    {
        Run();
    }

    public new void Finish()
    {
        Run();
        base.Finish();
    }

    public void ReportUploaded(long bytes)
    {
        ReportProgress(bytes);
    }

    public void SetTransferred(long bytes)
    {
        Transferred = bytes;
    }

    protected abstract void Execute();
}

/// <summary>Applies an access list to an item: the item's list is replaced by the given one and saved.</summary>
public class AclSetCommand : ActionContext
{
    private readonly ItemBase target;
    private readonly TransferListener parent;

    public AclSetCommand(ItemBase target, TransferListener parent)
    {
        this.target = target;
        this.parent = parent;
    }

    protected override void Execute()
    {
        if (Acl == null || (parent != null && parent.IsCancelled))
            return;
        CloudClientACL list = target.GetAcl();
        if (list == null)
            return;
        List<CloudClientACE> entries = new List<CloudClientACE>(Acl);
        list.Clear();
        foreach (CloudClientACE entry in entries)
            list.Add(entry);
        list.Save();
    }
}

/// <summary>
/// What a command is given besides its source and destination: its parameters (F), the headers to
/// store with the copies, the access list to apply and the overwrite question.
/// </summary>
public class CommandArgs
{
    public object Parameters { get; set; }

    public HeaderCollection Headers { get; set; }

    public CloudClientACL Acl { get; set; }

    public UserChoice OverwriteChoice { get; set; }
}

/// <summary>
/// A command on items: a source item, a destination folder and its arguments; Run runs it (Execute,
/// which by default runs ExecuteCore, the command's own work).
/// </summary>
public class ConfigurableCommand : ActionContext
{
    protected CommandType m_commandType;
    private readonly ItemBase source;
    private readonly Folder destination;
    private readonly CommandArgs args;

    public ConfigurableCommand(ItemBase source, Folder destination)
        : this(source, destination, null)
    {
    }

    public ConfigurableCommand(ItemBase source, Folder destination, CommandArgs args)
    {
        this.source = source;
        this.destination = destination;
        this.args = args ?? new CommandArgs();
    }

    /// <summary>A command made from the state of another (its source, destination and arguments).</summary>
    public ConfigurableCommand(object state)
    {
        ConfigurableCommand other = state as ConfigurableCommand;
        if (other != null)
        {
            source = other.source;
            destination = other.destination;
            args = other.args;
        }
        else
        {
            source = state as ItemBase;
            args = new CommandArgs();
        }
    }

    public CommandType GetCommandType()
    {
        return m_commandType;
    }

    public ItemBase GetSource()
    {
        return source;
    }

    public Folder GetDestination()
    {
        return destination;
    }

    /// <summary>The item the command works on (its source).</summary>
    public ItemBase CurrentCommandParameter
    {
        get { return source; }
    }

    public object GetParameters()
    {
        return args.Parameters;
    }

    public HeaderCollection GetHeaders()
    {
        return args.Headers;
    }

    public void SetHeaders(HeaderCollection headers)
    {
        args.Headers = headers;
    }

    public CloudClientACL GetAcl()
    {
        return args.Acl;
    }

    public UserChoice GetOverwriteChoice()
    {
        return args.OverwriteChoice;
    }

    protected override void Execute()
    {
        ExecuteCore();
    }

    /// <summary>The command's own work.</summary>
    protected virtual void ExecuteCore()
    {
    }
}

/// <summary>A command with its arguments given at once.</summary>
public class CommandBase : ConfigurableCommand
{
    public CommandBase(ItemBase item, Folder folder, CommandArgs args)
        : base(item, folder, args)
    {
    }
}

/// <summary>An operation on one item that ends in Complete (by default: the command's own work).</summary>
public class OperationStrategyBase : CommandBase
{
    public OperationStrategyBase(ItemBase item, Folder folder, CommandArgs args)
        : base(item, folder, args)
    {
    }

    protected override void Execute()
    {
        Complete();
    }

    protected virtual void Complete()
    {
        ExecuteCore();
    }
}

/// <summary>
/// A transfer of a source item into a destination folder: a file is copied in (under the name the
/// parameters give, else its own); a folder is made there. OperationCompletedRename ends a transfer
/// that had nothing to copy.
/// </summary>
public class ChunkedTaskBase : CommandBase
{
    public ChunkedTaskBase(ItemBase source, Folder destination, CommandArgs args)
        : base(source, destination, args)
    {
    }

    public ItemBase Source
    {
        get { return GetSource(); }
    }

    protected override void ExecuteCore()
    {
        ItemSummary file = Source as ItemSummary;
        CopyParameters parameters = GetParameters() as CopyParameters;
        string name = parameters == null || string.IsNullOrEmpty(parameters.GetNewName()) ? null : parameters.GetNewName();
        if (file != null)
            file.CopyTo(GetDestination(), name, this);
        else
            GetDestination().ExecuteOnChild(name ?? Source.GetName(), this);
    }

    protected void OperationCompletedRename()
    {
        Finish();
    }
}

/// <summary>A transfer of one item (see <see cref="ChunkedTaskBase"/>).</summary>
public class ChunkedTaskCore : ChunkedTaskBase
{
    public ChunkedTaskCore(ItemBase source, Folder destination, CommandArgs args)
        : base(source, destination, args)
    {
    }
}

/// <summary>An upload of a folder marker or a file into the destination folder (see <see cref="ChunkedTaskBase"/>).</summary>
public class ChunkedUploadTask : ChunkedTaskBase
{
    public ChunkedUploadTask(ItemBase item, Folder folder, CommandArgs args)
        : base(item, folder, args)
    {
    }
}

/// <summary>
/// HTTP headers of a stored file by name, with how a copy treats the headers already stored at the
/// destination (the keep mode).
/// </summary>
public class HeaderCollection : Dictionary<string, HttpFileHeader>
{
    private readonly KeepHeadersType keepMode;

    public HeaderCollection()
        : base(StringComparer.OrdinalIgnoreCase)
    {
    }

    public HeaderCollection(IDictionary<string, HttpFileHeader> headers, KeepHeadersType keepMode)
        : base(headers, StringComparer.OrdinalIgnoreCase)
    {
        this.keepMode = keepMode;
    }

    public KeepHeadersType GetKeepMode()
    {
        return keepMode;
    }
}

/// <summary>Which HTTP headers of a stored object the service sets itself (they are not copied or edited).</summary>
public class HttpHeaderSettings
{
    private static readonly string[] systemHeaders =
    {
        "Content-Length", "Date", "ETag", "Last-Modified", "Server", "Connection", "Accept-Ranges",
        "x-amz-request-id", "x-amz-id-2", "x-amz-version-id",
    };

    public bool IsSystemHeader(string name)
    {
        foreach (string header in systemHeaders)
        {
            if (string.Equals(header, name, StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }
}

namespace TorbeRo.Client.Command
{
    /// <summary>An answer of the user to a command's question.</summary>
    public enum UserResponse
    {
        YES,
        NO,
        YesToAll,
        NoToAll,
    }

    /// <summary>A question to the user, holding the answer (the default until the user answers).</summary>
    public class UserChoice
    {
        private UserResponse response;

        public UserChoice(UserResponse response)
        {
            this.response = response;
        }

        public UserResponse GetResponse()
        {
            return response;
        }

        public void SetResponse(UserResponse value)
        {
            response = value;
        }
    }

    /// <summary>Puts a command's question to the user.</summary>
    public delegate void CompletionHandler(ActionContext context, UserChoice choice);
}

namespace TorbeRo.Client.Command.Strategy
{
    /// <summary>The work of a command, which a strategy runs.</summary>
    public delegate void StrategyMethod<T>(T command);

    /// <summary>Runs a command's work; a strategy adds what goes before and after it.</summary>
    public class CommandStrategyBase
    {
        public virtual void Execute(ConfigurableCommand cmd, StrategyMethod<ConfigurableCommand> method)
        {
            method(cmd);
        }
    }
}

namespace TorbeRo.Client.Command.Parameters
{
    /// <summary>Whether the destination of a copy already exists (DefAppType: not known yet).</summary>
    public enum ExistState
    {
        DefAppType,
        OverwriteExisting,
        LeaveExisting,
    }

    /// <summary>
    /// Parameters of a copy: the new name, whether the destination exists, and the folder whose
    /// access list the copy inherits.
    /// </summary>
    public class CopyParameters
    {
        private string newName;
        private ExistState state;
        private Folder inheritFrom;

        public CopyParameters()
        {
        }

        public CopyParameters(string newName, Folder inheritFrom)
        {
            this.newName = newName;
            this.inheritFrom = inheritFrom;
        }

        public string GetNewName()
        {
            return newName;
        }

        public ExistState GetState()
        {
            return state;
        }

        public void SetState(ExistState value)
        {
            state = value;
        }

        public Folder GetInheritFrom()
        {
            return inheritFrom;
        }
    }
}

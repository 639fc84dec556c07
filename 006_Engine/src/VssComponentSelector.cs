/*
 * Runs a copy-only VSS backup that picks components from the writer whose name equals
 * AppStrings.StringTable.bN(). Before the snapshot, OnBeforeSnapshot finds that writer and throws
 * if it is absent. It then logs every component and file, and matches each configured
 * WriterComponent to writer components by caption and logical-path depth. Selectable matches are
 * added to the backup and handed back to the configured object. The writer metadata found there is
 * shared state read by MarkComponentSucceeded, AddComponentToBackup and CheckWriterStatus, so
 * OnBeforeSnapshot must run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alphaleonis.Win32.Vss;
using Obfuscated.Strings;

class VssComponentSelector : VssBackupSession
{
    /// <summary>
    /// Assigned only inside OnBeforeSnapshot and null until then, so every member that reads it
    /// depends on that method having run.
    /// </summary>
    private IVssExamineWriterMetadata writerMetadata;
    /// <summary>
    /// Configured selections; only values that are NamedWriterComponent or AliasedWriterComponent
    /// are matched, and any other value type is passed over.
    /// </summary>
    private Dictionary<string, WriterComponent> writerComponents;
    /// <summary>
    /// Used as a set of components already reported by MarkComponentSucceeded; each value is simply
    /// its own key.
    /// </summary>
    private Dictionary<IVssWMComponent, IVssWMComponent> markedComponents;

    public VssComponentSelector(List<VolumeSnapshotState> volumes, bool option, object context, Dictionary<string, WriterComponent> components)
        : base(volumes, option, context)
    {
        writerComponents = components;
        markedComponents = new Dictionary<IVssWMComponent, IVssWMComponent>();
    }

    protected override bool IsCopyOnlyBackup
    {
        get { return true; }
    }

    /// <summary>
    /// Reports a component's outcome once: a later call for the same component only writes a debug
    /// line, so the first reported result stands.
    /// </summary>
    public void MarkComponentSucceeded(IVssWMComponent component, bool succeeded)
    {
        if (!markedComponents.ContainsKey(component))
        {
            Log2.InfoFormat3(AppStrings.StringTable.bu(), VssSnapshotManager.DescribeComponent(component), succeeded);
            GetBackupComponents().SetBackupSucceeded(writerMetadata.InstanceId, writerMetadata.WriterId, component.Type, component.LogicalPath, component.ComponentName, succeeded);
            markedComponents[component] = component;
        }
        else
        {
            Log2.DebugFormat2(AppStrings.StringTable.bV(), new object[0]);
        }
    }

    /// <summary>
    /// Adds one component to the backup set, identified by the chosen writer's instance and writer
    /// IDs plus the component's type, logical path and name.
    /// </summary>
    private void AddComponentToBackup(IVssWMComponent component)
    {
        Log2.InfoFormat4(AppStrings.StringTable.bv(), VssSnapshotManager.DescribeComponent(component));
        GetBackupComponents().AddComponent(writerMetadata.InstanceId, writerMetadata.WriterId, component.Type, component.LogicalPath, component.ComponentName);
    }

    /// <summary>
    /// Returns false only for the writer whose name equals StringTable.bN(); every other writer
    /// passes.
    /// </summary>
    protected override bool IsSupportedWriter(IVssExamineWriterMetadata metadata)
    {
        return metadata.WriterName != AppStrings.StringTable.bN();
    }

    protected override void OnBeforeSnapshot()
    {
        // Takes the first writer with the matching name; any later writer with the same name is
        // ignored.
        foreach (IVssExamineWriterMetadata metadata in GetBackupComponents().WriterMetadata)
        {
            if (metadata.WriterName == AppStrings.StringTable.bN())
            {
                writerMetadata = metadata;
                break;
            }
        }

        // When no writer matched, the name, instance name and instance ID of every available
        // writer are logged before the exception ends the method.
        if (writerMetadata == null)
        {
            Log2.Error3(AppStrings.StringTable.bW());
            foreach (IVssExamineWriterMetadata otherMetadata in GetBackupComponents().WriterMetadata)
            {
                if (otherMetadata.WriterName == AppStrings.StringTable.bN())
                {
                    writerMetadata = otherMetadata;
                }
                Log2.Error3(AppStrings.StringTable.bw());
                Log2.ErrorFormat5(AppStrings.StringTable.bX(), otherMetadata.WriterName);
                Log2.ErrorFormat5(AppStrings.StringTable.bx(), otherMetadata.InstanceName);
                Log2.ErrorFormat5(AppStrings.StringTable.bY(), otherMetadata.InstanceId);
            }

            throw new Exception(AppStrings.StringTable.by());
        }
        else
        {
            Log2.Info3(AppStrings.StringTable.bZ());
        }

        // Logging pass only; components that are not selectable are noted here and are also
        // skipped by the matching below.
        foreach (IVssWMComponent component in writerMetadata.Components)
        {
            Log2.Info3(AppStrings.StringTable.bz());
            Log2.InfoFormat4(AppStrings.StringTable.CA(), component.Caption);
            Log2.InfoFormat4(AppStrings.StringTable.Ca(), component.ComponentName);
            Log2.InfoFormat4(AppStrings.StringTable.CB(), component.LogicalPath);
            foreach (VssWMFileDescriptor descriptor in component.Files)
            {
                Log2.Info3(AppStrings.StringTable.Cb());
                Log2.InfoFormat4(AppStrings.StringTable.CC(), descriptor.FileSpecification);
                Log2.InfoFormat4(AppStrings.StringTable.Cc(), descriptor.Path);
            }

            if (!component.Selectable)
            {
                Log2.InfoFormat4(AppStrings.StringTable.CD(), VssSnapshotManager.DescribeComponent(component));
            }
        }

        foreach (KeyValuePair<string, WriterComponent> pair in writerComponents)
        {
            NamedWriterComponent namedComponent = pair.Value as NamedWriterComponent;
            if (namedComponent != null)
            {
                // Named entries match components with the same caption and exactly two backslashes
                // in LogicalPath, for example a\b\c.
                var items = writerMetadata.Components.Where(c => c.Caption == namedComponent.ComponentName && c.LogicalPath.Count(p => p == '\\') == 2);
                // Every selectable match is added and passed to SetWriterComponent, so one entry
                // can receive several components.
                foreach (IVssWMComponent namedMatch in items)
                {
                    if (namedMatch.Selectable)
                    {
                        AddComponentToBackup(namedMatch);
                        namedComponent.SetWriterComponent(namedMatch);
                    }
                }
            }
            AliasedWriterComponent aliasedComponent = pair.Value as AliasedWriterComponent;
            if (aliasedComponent != null)
            {
                // With no parent caption, a component matches on caption alone at any path depth.
                if (string.IsNullOrEmpty(aliasedComponent.WriterComponent2))
                {
                    var events = writerMetadata.Components.Where(c => c.Caption == aliasedComponent.ComponentName);
                    foreach (IVssWMComponent aliasedMatch in events)
                    {
                        if (aliasedMatch.Selectable)
                        {
                            AddComponentToBackup(aliasedMatch);
                            aliasedComponent.SetWriterComponent(aliasedMatch);
                        }
                    }
                }
                else
                {
                    // The first two-backslash component whose caption equals WriterComponent2
                    // becomes the parent; only its ComponentName is used below.
                    var parentComponent = writerMetadata.Components.FirstOrDefault(c => c.Caption == aliasedComponent.WriterComponent2 && c.LogicalPath.Count(p => p == '\\') == 2);
                    if (parentComponent != null)
                    {
                        // Children need exactly three backslashes and a path ending with the
                        // parent's ComponentName; with parent name P, x\y\z\P matches but x\y\P
                        // does not.
                        var components = writerMetadata.Components.Where(c => c.Caption == aliasedComponent.ComponentName && c.LogicalPath.Count(p => p == '\\') == 3 && c.LogicalPath.EndsWith(parentComponent.ComponentName));
                        foreach (IVssWMComponent childMatch in components)
                        {
                            if (childMatch.Selectable)
                            {
                                AddComponentToBackup(childMatch);
                                aliasedComponent.SetWriterComponent(childMatch);
                            }
                        }
                    }
                    else
                    {
                        // No parent found: this entry adds nothing to the backup and only a
                        // warning is logged.
                        Log2.WarnFormat5(AppStrings.StringTable.Cd(), aliasedComponent.WriterComponent2);
                    }
                }
            }
        }
    }

    protected override VssWriterSelector CreateWriterSelector()
    {
        return new DefaultVssWriterSelector();
    }

    /// <summary>
    /// Gets the allowed writer states and errors, refreshes status, then checks every status entry,
    /// naming any failure after the chosen writer.
    /// </summary>
    public override void CheckWriterStatus(OperationResult result)
    {
        WriterSelector.GetStatesAndErrors(result, out var sinkWaitStates, out var sinkWaitErrors);
        // Gathering must come before reading WriterStatus so the loop sees current writer states.
        GetBackupComponents().GatherWriterStatus();

        foreach (VssWriterStatusInfo statusInfo in GetBackupComponents().WriterStatus)
        {
            WriterStatusChecker.ThrowIfWriterFailed(writerMetadata.WriterName, statusInfo, sinkWaitStates, sinkWaitErrors);
        }
    }
}

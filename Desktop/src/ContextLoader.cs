/*
 * Loads a server-side 3D context for a set of existing models, downloads the models it adds,
 * merges them into a slot table and keeps one visibility mask per slot. Load drives the flow. It
 * fetches the context and returns early when the handle, version hash and axis system match what
 * is loaded. Otherwise it validates the response, shifts the new model IDs past the existing ones,
 * runs CreateModels and then CreateScene, and only then calls Unload and swaps in the new state.
 * UpdateMasks later rewrites slotMasks from values the caller supplies, and ResolveContext maps a
 * global index back to either the loaded context or Settings.Context using the stored offset.
 * RequestCreationState starts a background timer that polls until the context's properties become
 * available.
 */
using Desktop;
using Desktop.Commands;
using Desktop.RPC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

sealed public partial class ContextLoader
{
    /// <summary>
    /// Unload bumps this when a scene was loaded, and Load bumps it again when it installs a new
    /// scene, so the value changes whenever bufferSet is cleared or replaced; GetRefCount returns
    /// it.
    /// </summary>
    int invalidateSequence;
    internal Response3DContext loadedContext;

    public List<TileRecord> loadedItems;
    /// <summary>
    /// Axis system of the last Load; Load compares it to decide whether the requested context is
    /// the same one.
    /// </summary>
    public Vector3 loadedSettings;
    
    /// <summary>
    /// IsLoaded is defined by this being non-null; slotMasks holds one mask per slot of this table
    /// and UpdateMasks indexes both in step.
    /// </summary>
    internal ElementLinkTable bufferSet;
    public uint[] slotMasks;

    /// <summary>
    /// Largest Level + Id among the existing models at the last Load; loaded-context IDs were
    /// shifted up by it and ResolveContext subtracts it again.
    /// </summary>
    int modelsOffset;

    /// <summary>
    /// UpdateMasks ANDs each slot's flags with this before choosing a mask, and a slot whose masked
    /// flags match none of the switch cases gets mask 0.
    /// </summary>
    public ElementSnapshot.ElementFlags defaultFlags = ElementSnapshot.ElementFlags.All;

    public ContextLoader()
    {
    }

    public int GetRefCount()
    {
        return invalidateSequence;
    }

    void SetInvalidateSequence(int s)
    {
        invalidateSequence = s;
    }

    public bool IsLoaded()
    {
        return bufferSet != null;
    }

    public void Unload()
    {
        // The counter moves only when a scene was actually loaded, so calling Unload twice changes
        // it once.
        if (IsLoaded())
            SetInvalidateSequence(GetRefCount() + 1);
        loadedItems = null;
        bufferSet = null;
        slotMasks = null;
        loadedContext = null;
        // Stops any pending property polling; a callback that runs afterwards hits
        // ObjectDisposedException when it reschedules and stops.
        timer?.Dispose();
    }

    void CheckImportError(Response3DContext render3dContext, List<TileRecord> modelFileInfos)
    {
        // The prefix names the kind of the current Settings.Context in error messages: BuildingID
        // takes precedence over BuildingModelID, and anything else is State.
        string prefix = Settings.Context.BuildingID != null ? "Building "
        : Settings.Context.BuildingModelID != null ? "Building Model "
        : "State ";

        // A 3D state of NotAvailable or WorkingOnIt aborts the import; only other states get past
        // these two checks.
        if (render3dContext.State3D == Response3DContextReadinessEnum.NotAvailable)
            throw new ModelImporterException(StringResolver.GetString(1490368030) + prefix + "Context.State is NotAvailable. Calbedex API issue?");

        if (render3dContext.State3D == Response3DContextReadinessEnum.WorkingOnIt)
            throw new ModelImporterException(StringResolver.GetString(1490368030) + prefix + "Context.State is WorkingOnIt, odd since we're requesting after triggerRebuildRender3DContext. Calbedex API issue?");

        // A single existing model with an empty or whitespace Label fails the whole import.
        if (modelFileInfos.Any(e => string.IsNullOrWhiteSpace(e.Label)))
            throw new ModelImporterException(prefix + "Context.ModelFiles.license is not available, contact licensing@vendor.example about your Calbedex license.");

        // Properties that are still being produced don't block loading; polling starts instead and
        // updates the response object once they arrive.
        if (render3dContext.StateProperties == Response3DContextReadinessEnum.WorkingOnIt)
        {
            RequestCreationState(render3dContext);
        }
    }


    static List<TileRecord> CreateModels(Response3DContext render3dContext, List<TileRecord> modelFileInfos, Vector3 axisSystem, Action<bool, string> setLoadProgress, CancellationToken cancelToken)
    {
        ClientFactory.CreateDefaultClient();
        // ToDictionary throws if two current models share a Path.
        var modelFileInfoByPath = Settings.Context.Models.ToDictionary(e => e.Path);

        // On 3D-cache hit, we don't want to open every model in the previous context, 
        // but only those models in the server-response that was previously unknown.
        var newModels = render3dContext.Models.Where(e => !modelFileInfoByPath.ContainsKey(e.Path)).ToList();


        var tasks = new List<Task<bool>>();
        var queue = new List<TileRecord>();


        // Existing and newly listed models download in parallel tasks; the second task exists only
        // when there are new models, so queue stays empty otherwise.
        if (CollectionHelpers.HasElements(modelFileInfos))
        {
            tasks.Add(Task.Run(() => ElementSnapshot.DownloadMissing(modelFileInfos)));
        }

        if (CollectionHelpers.HasElements(newModels))
        {
            var decimationModels = new List<string>();
            ResultCollector context = new ResultCollector(newModels, decimationModels, null, null, cancelToken);

            // The records Collect returns are both the second download list and the method's
            // result.
            queue = context.Collect(1f, 1f, setLoadProgress);

            tasks.Add(Task.Run(() => ElementSnapshot.DownloadMissing(queue)));
        }

        // Blocks the calling thread until all downloads finish; a download that throws surfaces
        // here as an AggregateException, and one that returns false is caught by the check below.
        Task.WaitAll(tasks.ToArray());

        if (!tasks.All(e => e.Result))
            throw new ModelImporterException("An unknown error happened while loading models.");

        return queue;
    }


    /// <summary>
    /// Creates a scene from various parameters
    /// </summary>
    static (ElementLinkTable, uint[])? CreateScene(List<TileRecord> modelFileInfos, List<Response3DContextModel> render3dContextModels, List<TileRecord> queue)
    {
        // Compares the Description values of existing records with the Path values of response
        // models as sets; equal sets mean no rebuild and a null result.
        var modelFilepathSet = modelFileInfos.Select(e => e.Description).ToHashSet();
        var render3dContextModelPathSet = render3dContextModels.Select(e => e.Path);
        // Don't recreate the scene if we don't need to
        if (modelFilepathSet.SetEquals(render3dContextModelPathSet))
            return null;

        try
        {
            int modelFileInfosMax = CollectionHelpers.HasElements(modelFileInfos) ? modelFileInfos.Max(e => e.Level + e.Id) : 0;
            int queueMax = CollectionHelpers.HasElements(queue) ? queue.Max(e => e.Level + e.Id) : 0;

            // The table needs one slot past the highest Level + Id in either list. For example,
            // maxima of 40 and 57 give 58 slots, and two empty lists give 1 slot.
            var sceneSize = 1 + Math.Max(modelFileInfosMax, queueMax);
            var retscene = new ElementLinkTable(sceneSize);

            // Starts all zero with one entry per table slot; Load stores it as slotMasks.
            var isVisible = new uint[retscene.GetLength()];

            // Existing models are keyed by Group, and a duplicate Group throws. Queue entries that
            // match are merged and removed, so afterwards only existing models absent from the
            // queue remain.
            var modelsByID = modelFileInfos.ToDictionary(e => e.Group);
            foreach (var model in queue)
            {
                if (modelsByID.TryGetValue(model.Group, out var model2))
                {
                    ElementSnapshot.Merge(model2, model, retscene);
                    modelsByID.Remove(model.Group);
                }
                else
                    retscene.FlagMatches(model, ElementSnapshot.ElementFlags.IFC_Wireframe);
            }
            // Leftover existing models get Unknown when the response still lists their Group as a
            // BaseModelID, and IFC otherwise; unmatched queue entries were flagged IFC_Wireframe
            // above. A duplicate BaseModelID throws.
            var render3dContextModelMap = render3dContextModels.ToDictionary(e => e.BaseModelID);

            foreach (var model in modelsByID.Values)
            {
                if (render3dContextModelMap.ContainsKey(model.Group))
                    retscene.FlagMatches(model, ElementSnapshot.ElementFlags.Unknown);
                else
                    retscene.FlagMatches(model, ElementSnapshot.ElementFlags.IFC);
            }
            // When HasNoChanges reports true the table is dropped and Load reports Unchanged.
            if (retscene.HasNoChanges())
                return null;
            return (retscene, isVisible);
        }
        catch (System.IO.FileNotFoundException ex)
        {
            // A missing model file is reported and becomes a null scene instead of an exception
            // out of Load.
            DiagnosticsReporter.ReportFatal(ex.Message, true, StringResolver.GetString(1490391085), ex, false, false);
            return null;
        }
    }

    /// <summary>
    /// Needs a loaded scene: bufferSet and slotMasks are read without null checks, and slotMasks
    /// must be at least as long as the table.
    /// </summary>
    public bool UpdateMasks(uint[] isVisible)
    {
        bool changed = false;

        for (int q = bufferSet.GetLength() - 1; q >= 0; q--)
        {
            uint newIsVisible = 0;

            // Slots past the end of isVisible always get their flag-based mask; slots within it
            // get one only when their input value is non-zero, and otherwise end at 0.
            if (q >= isVisible.Length || isVisible[q] > 0)
            {
                switch (bufferSet.GetFlags(q) & defaultFlags)
                {
                    case ElementSnapshot.ElementFlags.IFC:
                        newIsVisible = 0x015BA024;
                        break;
                    case ElementSnapshot.ElementFlags.IFC_Wireframe:
                        newIsVisible = 0x010066FF;
                        break;
                    case ElementSnapshot.ElementFlags.IFC_Decimated_1:
                    case ElementSnapshot.ElementFlags.IFC_Decimated_2:
                    case ElementSnapshot.ElementFlags.IFC_Decimated_3:
                        newIsVisible = 0x0125C4F7;
                        break;
                    case ElementSnapshot.ElementFlags.Unknown:
                        newIsVisible = 0x03FFFFFF;
                        break;
                }
                // Within range the input then overrides the flag-based mask. The exact value
                // 0x0F86E4BC is copied through, and any other value with no bits under 0xAF000000
                // zeroes the slot. For example, input 1 on an IFC_Wireframe slot first picks
                // 0x010066FF, but 1 & 0xAF000000 is 0, so the slot ends at 0; input 0x01000000
                // keeps 0x010066FF.
                if (q < isVisible.Length)
                {
                    if (isVisible[q] == 0x0F86E4BC)
                    {
                        newIsVisible = isVisible[q];
                    }
                    else
                    {
                        if ((isVisible[q] & 0xAF000000) == 0)
                        {
                            newIsVisible = 0x0;
                        }
                    }
                }
            }

            // The old mask counts as visible by its bits under 0xAF000000, while the new one
            // counts as visible when it is non-zero at all.
            bool oldIsVisible = (this.slotMasks[q] & 0xAF000000) != 0x00000000;
            bool newIsVisible2 = newIsVisible != 0x00000000;

            // Once any slot differs the result stays true, but every slot is still rewritten on
            // the next line.
            changed = changed || (oldIsVisible != newIsVisible2);
            this.slotMasks[q] = newIsVisible;
        }
        return changed;
    }

    public Model3DContextStatus Load(List<TileRecord> modelFileInfos, string id, Vector3 axisSystem, Action<bool, string> setLoadProgress, CancellationToken cancelToken)
    {
        Response3DContext render3dContext;
        var repo = ClientFactory.CreateDefaultClient();
        render3dContext = repo.GetResponse3DContext(id, true, RenderCache.GetCacheVersion());

        // In local-cache mode an unavailable context is looked up again by building or
        // building-model ID, and this branch then always ends by throwing
        // BasdtpNoNewRequestException.
        if (Settings.Instance.UseLocalRenderCache && render3dContext.State3D == Response3DContextReadinessEnum.NotAvailable)
        {
            if (render3dContext.BuildingID != null)
            {
                render3dContext = repo.Get3DContextById(render3dContext.BuildingID.Value, true, Settings.Instance.MinLocalRenderCacheVersion, render3dContext.State3D != Response3DContextReadinessEnum.WorkingOnIt);
            }
            else if(render3dContext.BuildingModelID != null)
            {
                render3dContext=repo.Get3DContextByIndex(render3dContext.BuildingModelID.Value, Settings.Instance.MinLocalRenderCacheVersion, render3dContext.State3D != Response3DContextReadinessEnum.WorkingOnIt);
            }
            throw new BasdtpNoNewRequestException($"3DContext not available in local cache. Update your local render cache to a version of at least {Settings.Instance.MinLocalRenderCacheVersion} by running Render.bat");
        }


        // When the same handle and version hash are loaded with the same axis system, nothing is
        // fetched, validated or changed.
        if (this.IsLoaded() && this.loadedContext != null && this.loadedContext.Handle == render3dContext.Handle && this.loadedContext.VersionHash == render3dContext.VersionHash && axisSystem == this.loadedSettings)
            return Model3DContextStatus.Same;

        ElementSnapshot.FetchAll(modelFileInfos);

        CheckImportError(render3dContext, modelFileInfos);

        // Response model IDs are shifted past the existing ones: with an existing maximum Level +
        // Id of 40, a response model with IDOffset 3 becomes 43. This mutates the response
        // objects, which later become loadedContext.
        var modelsOffset = CollectionHelpers.HasElements(modelFileInfos) ? modelFileInfos.Max(e => e.Level + e.Id) : 0;
        foreach (var update in render3dContext.Models)
            update.IDOffset += modelsOffset;

        // Downloads and scene building finish before Unload runs, so an exception in either leaves
        // the previous state in place.
        var newModels = CreateModels(render3dContext, modelFileInfos, axisSystem, setLoadProgress, cancelToken);
        var sceneal = CreateScene(modelFileInfos, render3dContext.Models, newModels);

        // Unload disposes any polling timer, including one CheckImportError may just have started,
        // so polling is requested again right after.
        Unload();
        if (render3dContext.StateProperties == Response3DContextReadinessEnum.WorkingOnIt)
            RequestCreationState(render3dContext);
        this.loadedContext = render3dContext;
        this.loadedItems = newModels;
        loadedSettings = axisSystem;
        this.modelsOffset = modelsOffset;
        // Only a new scene bumps the counter and replaces bufferSet and slotMasks; a null scene
        // returns Unchanged.
        if (sceneal != null)
        {
            SetInvalidateSequence(GetRefCount() + 1);
            bufferSet = sceneal.Value.Item1;
            slotMasks = sceneal.Value.Item2;
            return Model3DContextStatus.New;
        }
        else
        {
            return Model3DContextStatus.Unchanged;
        }
    }

    System.Threading.Timer timer;
    /// <summary>
    /// Polls the context's properties on a one-shot timer that is rescheduled each time.
    /// </summary>
    void RequestCreationState(Response3DContext render3dContext)
    {
        // Only one poll runs at a time, because a new request disposes the previous timer.
        timer?.Dispose();
        int initialInterval = 5000;
        int timerInterval = initialInterval * 2;
        System.Threading.Timer pollTimer = null;
        // A period of -1 makes the timer fire once, so the callback reschedules itself. The
        // callback captures pollTimer, which is assigned before the first callback fires at 5 s.
        pollTimer = new System.Threading.Timer(GetPendingCreationState, null, initialInterval, -1);
        timer = pollTimer;
        void GetPendingCreationState(object obj)
        {
            Response3DContext remote = null;
            try
            {
                remote = ClientFactory.CreateDefaultClient().GetResponse3DContext(render3dContext.Handle, false, RenderCache.GetCacheVersion());
            }
            catch
            {
            }
            // A fetch exception is treated as null. Polling ends when a fetch fails or when the
            // server's version hash no longer matches.
            if (remote == null || remote.VersionHash != render3dContext.VersionHash)
            {
                pollTimer.Dispose();
                return;
            }
            if (remote.StateProperties == Response3DContextReadinessEnum.Available)
            {
                // Writes onto the shared response object, which Load stores as loadedContext, so
                // readers of loadedContext see the change.
                render3dContext.StateProperties = Response3DContextReadinessEnum.Available;
                pollTimer.Dispose();
                return;
            }

            try
            {
                // Change throws ObjectDisposedException when Unload or a newer request disposed
                // this timer while the callback ran.
                pollTimer.Change(timerInterval, -1);
            }
            catch (System.ObjectDisposedException)
            {
                // It got stopped.
            }
            // Grows the delay by 5 s per poll up to 60 s: the first poll comes at 5 s, the second
            // 10 s later, the third 15 s after that.
            timerInterval = Math.Min(timerInterval + initialInterval, 60000);
        }
    }

    public Response3DContext ResolveContext(int index, out int localIndex, out Response3DContext context)
    {
        // Indices above modelsOffset belong to the loaded context and become local by subtracting
        // the offset. With offset 40, index 45 maps to slot 5 of loadedContext, while index 40
        // stays 40 in Settings.Context. When nothing is loaded, every index goes to
        // Settings.Context.
        bool useLoaded = IsLoaded() && index > modelsOffset;
        context = useLoaded ? loadedContext : Settings.Context;
        localIndex = useLoaded ? index - modelsOffset : index;
        // The returned context is the same object given through the out parameter.
        if (useLoaded)
            return loadedContext;
        return Settings.Context;
    }

    public List<ResponseKey> GetContexts(IEnumerable<int> indices)
    {
        var keys = new List<ResponseKey>();
        // Produces one key per index, in input order.
        foreach (int index in indices)
        {
            ResolveContext(index, out int slot, out Response3DContext context);
            keys.Add(new ResponseKey { Context = context, Slot = slot });
        }
        return keys;
    }

    /// <summary>
    /// Returns the offset and the loaded context together; the context is null when nothing is
    /// loaded.
    /// </summary>
    public void GetState(out int offset, out Response3DContext context)
    {
        offset = modelsOffset;
        context = loadedContext;
    }
}

// Stand-in for the Windows Runtime parts the app updater calls: the Store (Windows.Services.Store), package
// deployment (Windows.Management.Deployment), the package identity (Windows.ApplicationModel) and the
// asynchronous operation type (Windows.Foundation). None of them exist off Windows. The Store has no update
// and installs nothing; no package can be deployed here, so every deployment ends in Error; the package
// identity is that of the running program. Nothing here checks or grants a licence or purchase.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Foundation;

namespace Windows.Foundation
{
    public enum AsyncStatus
    {
        Completed = 1,
        Canceled = 2,
        Error = 3,
    }

    /// <summary>An operation that has already ended, with its status and result.</summary>
    public sealed class AsyncOperation<TResult>
    {
        private readonly TResult result;
        private readonly string errorText;

        public AsyncOperation(AsyncStatus status, TResult result, string errorText)
        {
            Status = status;
            this.result = result;
            this.errorText = errorText;
        }

        public AsyncStatus Status { get; }

        /// <summary>The operation has ended, so a handler runs as soon as it is set.</summary>
        public Action<AsyncOperation<TResult>, AsyncStatus> Completed
        {
            set { value(this, Status); }
        }

        public TResult GetResults()
        {
            return result;
        }

        /// <summary>Awaiting an operation that did not complete throws, with its error text.</summary>
        public TaskAwaiter<TResult> GetAwaiter()
        {
            Task<TResult> task = Status == AsyncStatus.Completed ? Task.FromResult(result) : Task.FromException<TResult>(new InvalidOperationException(errorText));
            return task.GetAwaiter();
        }
    }
}

namespace Windows.ApplicationModel
{
    public struct PackageVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;
    }

    public sealed class PackageId
    {
        public string Name { get; internal set; }
        public PackageVersion Version { get; internal set; }
    }

    public sealed class StorageFolder
    {
        public string Path { get; internal set; }
    }

    /// <summary>The running program's identity: its entry assembly's name and version, and its folder.</summary>
    public sealed class Package
    {
        public static Package Current
        {
            get
            {
                AssemblyName name = (Assembly.GetEntryAssembly() ?? typeof(Package).Assembly).GetName();
                PackageVersion version = new PackageVersion { Major = (ushort)name.Version.Major, Minor = (ushort)name.Version.Minor, Build = (ushort)name.Version.Build, Revision = (ushort)name.Version.Revision };
                return new Package
                {
                    DisplayName = name.Name,
                    Id = new PackageId { Name = name.Name, Version = version },
                    InstalledLocation = new StorageFolder { Path = AppDomain.CurrentDomain.BaseDirectory },
                };
            }
        }

        public string DisplayName { get; private set; }
        public PackageId Id { get; private set; }
        public StorageFolder InstalledLocation { get; private set; }
    }
}

namespace Windows.Management.Deployment
{
    [Flags]
    public enum DeploymentOptions
    {
        None = 0,
        ForceApplicationShutdown = 1,
    }

    public sealed class DeploymentResult
    {
        public string ErrorText { get; internal set; }
        public bool IsRegistered { get; internal set; }
    }

    /// <summary>No package is deployed for any user here, and none can be added or updated.</summary>
    public sealed class PackageManager
    {
        private const string NotAvailable = "Package deployment is not available on this system.";

        public IEnumerable<Package> FindPackagesForUser(string userSecurityId)
        {
            return new Package[0];
        }

        public IEnumerable<Package> FindPackagesForUser(string userSecurityId, string packageFamilyName)
        {
            return new Package[0];
        }

        public AsyncOperation<DeploymentResult> AddPackageAsync(Uri packageUri, IEnumerable<Uri> dependencyPackageUris, DeploymentOptions options)
        {
            return Fail();
        }

        public AsyncOperation<DeploymentResult> UpdatePackageAsync(Uri packageUri, IEnumerable<Uri> dependencyPackageUris, DeploymentOptions options)
        {
            return Fail();
        }

        private static AsyncOperation<DeploymentResult> Fail()
        {
            return new AsyncOperation<DeploymentResult>(AsyncStatus.Error, new DeploymentResult { ErrorText = NotAvailable }, NotAvailable);
        }
    }
}

namespace Windows.Services.Store
{
    public enum StorePackageUpdateState
    {
        Completed,
        Canceled,
        OtherError,
        ErrorLowBattery,
        ErrorWiFiRecommended,
        ErrorWiFiRequired,
    }

    public sealed class StorePackageUpdate
    {
    }

    public sealed class StorePackageUpdateResult
    {
        public StorePackageUpdateState OverallState { get; internal set; }
    }

    /// <summary>The Store as seen from here: no update is pending and nothing can be installed.</summary>
    public sealed class StoreContext
    {
        public static StoreContext GetDefault()
        {
            return new StoreContext();
        }

        public bool CanSilentlyDownloadStorePackageUpdates => false;

        public Task<IReadOnlyList<StorePackageUpdate>> GetAppAndOptionalStorePackageUpdatesAsync()
        {
            return Task.FromResult<IReadOnlyList<StorePackageUpdate>>(new StorePackageUpdate[0]);
        }

        public Task<StorePackageUpdateResult> TrySilentDownloadAndInstallStorePackageUpdatesAsync(IEnumerable<StorePackageUpdate> updates)
        {
            return Task.FromResult(new StorePackageUpdateResult { OverallState = StorePackageUpdateState.OtherError });
        }

        public Task<StorePackageUpdateResult> RequestDownloadAndInstallStorePackageUpdatesAsync(IEnumerable<StorePackageUpdate> updates)
        {
            return Task.FromResult(new StorePackageUpdateResult { OverallState = StorePackageUpdateState.OtherError });
        }

        /// <summary>Nothing was installed from the Store, so there is nothing to remove.</summary>
        public Task UninstallStorePackageByStoreIdAsync(string storeId)
        {
            return Task.FromResult(false);
        }
    }
}

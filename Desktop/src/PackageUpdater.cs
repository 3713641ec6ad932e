/*
 * Checks a web-hosted XML manifest for a newer build of the current package and, when told to,
 * installs it through the package manager. GetUpdateInformationAsync downloads the manifest with a
 * shared cache-bypassing client, reads the Application element, and checks the name against the
 * running package. It then sets the update flag only if the manifest version is higher and the
 * client falls inside the manifest's rollout percentage. UpdateApplicationAsync takes a complete
 * PackageInfo and deploys from the URI it holds. Each method reports failure as text inside its
 * return value rather than by throwing.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Management.Deployment;
using Windows.UI;

public sealed class PackageUpdater {
    /// <summary>
    /// Created once in the static constructor and shared by every manifest request.
    /// </summary>
    private static readonly Windows.Web.Http.HttpClient httpClient;

    static PackageUpdater() {
        Windows.Web.Http.Filters.HttpBaseProtocolFilter filter = new();

        // Asks for the most recent copy and writes nothing to the HTTP cache, so a repeated check
        // is not answered by a stale manifest.
        filter.CacheControl.ReadBehavior = Windows.Web.Http.Filters.HttpCacheReadBehavior.MostRecent;
        filter.CacheControl.WriteBehavior = Windows.Web.Http.Filters.HttpCacheWriteBehavior.NoCache;

        httpClient = new Windows.Web.Http.HttpClient(filter);
    }


    /// <summary>
    /// Returns an empty OptionalText on success. Every exception becomes error text and is logged
    /// as a failure, including the incomplete-info ArgumentException and cancellation.
    /// </summary>
    internal static async Task<OptionalText> UpdateApplicationAsync(CancellationToken token, PackageInfo info) {
        try {
            if (!info.IsComplete()) {
                throw new ArgumentException("Error_NoMatch_MustAppxBundle");
            }

            token.ThrowIfCancellationRequested();
            UpdateTelemetry.LogStarted(null, default(UpdateTelemetry.TelemetryLevel));
            Uri uri = new(info.GetSecondaryName());
            PackageManager packageManager = new();
            // ForceApplicationShutdown lets the deployment close running instances of the package
            // so that its files can be replaced.
            DeploymentResult deploymentResult = await packageManager.UpdatePackageAsync(uri, null, DeploymentOptions.ForceApplicationShutdown);

            token.ThrowIfCancellationRequested();
            return new OptionalText();
        } catch (Exception exception) {
            UpdateTelemetry.LogFailed();
            return new OptionalText("Error_ErrorCheckingUpdate" + exception.Message);
        }
    }
    internal static async Task<PackageInfo> GetUpdateInformationAsync(string url) {
        try {
            using Windows.Web.Http.HttpResponseMessage responseMessage = await httpClient.GetAsync(new Uri(url));
            // The body is read before the status check. A failed request yields an error naming
            // the status code, not parsed content.
            string content = await responseMessage.Content.ReadAsStringAsync();

            if (!responseMessage.IsSuccessStatusCode) {
                return new PackageInfo("Error_InvalidResponse_" + Enum.GetName(typeof(Windows.Web.Http.HttpStatusCode), responseMessage.StatusCode) + "_Remember_Updates_Check_Only_Possible_One_Hour_Interval");
            }

            System.Xml.XmlDocument document = new();

            document.LoadXml(content);

            System.Xml.XmlElement root = document.DocumentElement;

            root.GetAttribute("Uri");
            root.GetAttribute("Version");

            // If the Application element is missing, this is null and the next line throws
            // NullReferenceException, which is reported as an invalid response.
            System.Xml.XmlElement app = root["Application"];

            string appName = app.GetAttribute("Name");
            string version = app.GetAttribute("Version");

            string extra = app.GetAttribute("Uri");
            string changelog = app.GetAttribute("Desc");

            // A missing or empty Percentage attribute means a full rollout. An invariant-culture
            // parse reads "0.5" as one half whatever the machine's locale.
            double percentage = 1;
            string percentageStr = app.GetAttribute("Percentage");

            if (!string.IsNullOrEmpty(percentageStr)) {
                percentage = double.Parse(percentageStr, System.Globalization.CultureInfo.InvariantCulture);
            }

            if (appName != Package.Current.Id.Name) {
                return new PackageInfo("Error_NoMatch_AppxBundle");
            }

            bool update = checkMajorUpdateAvailable(getCurrentAssemblyVersion(), version);

            update = update && checkPercentage(percentage);

            return new PackageInfo(appName, extra, version, changelog, update);
        } catch (ArgumentNullException ex) {
            return new PackageInfo("Error_InvalidResponse");
        } catch (NullReferenceException ex) {
            return new PackageInfo("Error_InvalidResponse");
        } catch (Exception ex) {
            return new PackageInfo(ex.Message);
        }
    }
    /// <summary>
    /// Values of 1 or more skip the random draw. Otherwise a draw in [0,1) seeded from the client
    /// string must not exceed the fraction. With 0.25, a draw of 0.2 gets the update and 0.3 does
    /// not.
    /// </summary>
    private static bool checkPercentage(double percentage) {
        if (percentage >= 1) {
            return true;
        }

        double per = new Random(generateClientHashFromUserMachine().GetHashCode()).NextDouble();
        return per <= percentage;
    }

    private static string generateClientHashFromUserMachine() {
        // Accounts whose user name contains "Service_Account" use the LocalAppData path in place
        // of the user name.
        string userString = Environment.UserName.Contains("Service_Account") ? string.Empty : Environment.UserName + "_";

        if (userString == string.Empty) {
            userString = Environment.GetEnvironmentVariable("LocalAppData") + "_";
        }

        userString = PathHelper.ComputeMd5Base64(userString + Environment.MachineName);

        // Keeps only characters from '0' to 'z' in the helper's result, then takes the first
        // eight.
        return new(userString
            .Where(a => a >= '0' && a <= 'z')
            .Take(8)
            .ToArray());
    }

    private static bool checkMajorUpdateAvailable(string curVersion, string newVersion) {
        return new Version(curVersion) < new Version(newVersion.Trim());
    }
    private static string getCurrentAssemblyVersion() {
        try {
            PackageVersion packageVersion = Package.Current.Id.Version;
            return string.Format(string.Format("{0}.{1}.{2}.{3}", packageVersion.Major, packageVersion.Minor, packageVersion.Build, packageVersion.Revision));
        } catch {
            return "0.0.0.0";
        }
    }
}

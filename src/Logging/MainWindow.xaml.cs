/*
 * Runs a tray-resident window that signs in to OneDrive and uploads queued local files and folders
 * stored as UploadRequest records. When the window loads, Exit(RoutedEventArgs) tidies stored
 * requests and starts Authorization on a background thread; after sign-in succeeds, Authorization
 * starts a one-second timer and records the drive's folder paths. Each tick refreshes the log and
 * queue views and starts one Upload thread per unstarted request. Upload walks folders, creating
 * remote ones and handing files to UploadFile threads, while UpdateQueue adds up handled file
 * sizes until a request is marked done. The threads list, workRequests and the requests' cancel
 * flags are shared across threads.
 */
using LiteDB;
using Microsoft.OneDrive.Sdk;
using Microsoft.OneDrive.Sdk.Authentication;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Graph;
using File = System.IO.File;

using DataGrid = System.Windows.Controls.DataGrid;
using BralaDor;
using BralaDor.Models;

namespace Logging
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Permissions requested from the Microsoft account sign-in in Authorization.
        /// </summary>
        private static string[] Scopes = { "wl.signin", "wl.offline_access", "onedrive.readwrite" };
        /// <summary>
        /// Set only by the tray Exit just before the process is killed; MainWindow_Closing shows
        /// the balloon tip only while it is false.
        /// </summary>
        private static bool isClosing;
        /// <summary>
        /// Static, so ShowWindow runs the version check at most once per process, however often the
        /// window is reopened.
        /// </summary>
        private static bool isUpdateMessageShowed;

        /// <summary>
        /// Request objects handed to upload threads. The cancel and override handlers look items up
        /// here by Id, so a flag set there reaches the very objects the running Upload and
        /// UploadFile calls read.
        /// </summary>
        readonly List<UploadRequest> workRequests = new List<UploadRequest>();
        /// <summary>
        /// Null until Authorization builds it; set back to null when sign-in fails with the handled
        /// service error, after which the process is killed.
        /// </summary>
        OneDriveClient oneDriveClient;

        /// <summary>
        /// Background thread, so a sign-in still blocked in Wait does not keep the process alive.
        /// </summary>
        private Thread authorizationThread;
        /// <summary>
        /// Captured while the constructor runs, so it is the UI thread's dispatcher; Authorization
        /// uses it to start sign-in on that thread.
        /// </summary>
        private Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
        /// <summary>
        /// Upload threads, both per request and per file; pruned of dead entries on each tick and
        /// read by Upload to cap new file threads at 10.
        /// </summary>
        private List<Thread> threads = new List<Thread>();
        /// <summary>
        /// Not started here; Authorization starts it after a successful sign-in, and power events
        /// stop and restart it.
        /// </summary>
        private DispatcherTimer updater = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        private NotifyIcon notifyIcon;
        public System.Windows.Forms.ContextMenu TrayMenu = new System.Windows.Forms.ContextMenu();


        public MainWindow()
        {
            try
            {
                InitializeComponent();

                // The tick handler is attached now, but no tick runs until Authorization or a
                // resume starts the timer.
                updater.Tick += Updater_Tick;

                // Create a simple context menu
                var menuItem = new System.Windows.Forms.MenuItem(StringTable.cj(72157763));
                menuItem.Click += new System.EventHandler(ShowWindow);


                TrayMenu.MenuItems.Add(menuItem);
                var menuItemExit = new System.Windows.Forms.MenuItem(StringTable.cj(72157783));
                menuItemExit.Click += new System.EventHandler(Exit);
                TrayMenu.MenuItems.Add(menuItemExit);

                // Create a tray icon.
                notifyIcon = new System.Windows.Forms.NotifyIcon();

                // Icon is read from an application resource whose URI comes from the string table.
                var sri = System.Windows.Application.GetResourceStream(new Uri(StringTable.cj(72157803)));
                notifyIcon.BalloonTipText = StringTable.cj(72157847);
                notifyIcon.Icon = new System.Drawing.Icon(sri.Stream);
                notifyIcon.Visible = true;
                notifyIcon.ContextMenu = TrayMenu;

                // Handle the DoubleClick event to activate the form.
                notifyIcon.DoubleClick += this.ShowWindow;

                // Loaded binds to the Exit overload whose parameters match the event, the
                // RoutedEventArgs one.
                Closing += MainWindow_Closing;
                Loaded += Exit;
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
            }
        }

        public string GetAppVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Downloads a version string synchronously on the UI thread and shows UpdateDialog modally
        /// when it differs in any way from GetAppVersion, newer or not. Network or dialog errors
        /// are only logged.
        /// </summary>
        private void CheckVersion()
        {
            try
            {
                System.Net.WebClient wc = new System.Net.WebClient();

                if (wc.DownloadString(StringTable.cj(72157451)).Trim() != GetAppVersion())
                {
                    var update = new UpdateDialog { Owner = this };
                    update.ShowDialog();
                }
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
            }
        }

        /// <summary>
        /// Runs on Loaded as startup work: cleans the stored queue, starts sign-in and subscribes
        /// to power events.
        /// </summary>
        private void Exit(object sender, RoutedEventArgs e)
        {
            try
            {
                // When this returns true, the window is hidden right after loading and only the
                // tray icon remains.
                if (App.IsActivationRequested())
                {
                    this.Hide();
                }

                // Removes requests whose table-named field is true; Updater_Tick later works only
                // on those where the same field is false.
                UploadRepository.DeleteRequests(Query.EQ(StringTable.cj(72157725), true));

                foreach (var request in UploadRepository.GetAllRequests())
                {
                    // A job left started but below 1 (progress runs from 0 to 1) was interrupted.
                    // Clearing IsUploadStarted lets Updater_Tick start it again. SizeLoaded and
                    // SizeTotal go back to 0 because UpdateQueue re-adds each file's length as it
                    // is handled, and CalculateSize adds the total again when the job restarts.
                    if (!request.IsQueued && request.IsUploadStarted && request.PercentComplete < 1f)
                    {
                        request.IsUploadStarted = false;
                        request.SizeLoaded = 0;
                        request.SizeTotal = 0;
                        UploadRepository.UpdateRequest(request);
                    }
                }

                // Sign-in blocks on Wait, so it runs off the UI thread.
                authorizationThread = new Thread(new ThreadStart(Authorization));
                authorizationThread.IsBackground = true;
                authorizationThread.Start();

                // Lets suspend and resume stop and restart the upload timer.
                Microsoft.Win32.SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(this.SystemEvents_PowerModeChanged);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        /// On resume the timer restarts and a tick runs at once instead of a second later; on
        /// suspend it stops, so no new uploads are started while asleep.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {            
            try
            {
                switch (e.Mode)
                {
                    case PowerModes.Resume:
                        updater.Start();
                        Updater_Tick(null, null);

                        this.UpdateLayout();

                        break;

                    case PowerModes.Suspend:
                        updater.Stop();
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Plain string concatenation, so any path separator must come from the table entry itself.
        /// </summary>
        private static string GetCacheFile()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + StringTable.cj(72157501);
        }

        /// <summary>
        /// Closing is always cancelled: the window only hides and the app stays in the tray;
        /// leaving goes through the tray Exit, which kills the process.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.Hide();

            e.Cancel = true;

            if (!isClosing)
            {
                notifyIcon.ShowBalloonTip(5);
            }
        }

        /// <summary>
        /// Hides the tray icon before Kill, since a killed process gets no chance to remove it.
        /// </summary>
        private void Exit(object sender, System.EventArgs e)
        {
            notifyIcon.Visible = false;
            isClosing = true;

            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Checks the version on the first open only. Toggling Topmost around Show brings the
        /// window in front of others without leaving it pinned above them.
        /// </summary>
        private void ShowWindow(object sender, System.EventArgs e)
        {
            if (!isUpdateMessageShowed)
            {
                isUpdateMessageShowed = true;

                CheckVersion();
            }

            this.Topmost = true; 
            this.Show();
            this.Topmost = false;
            this.WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Minimizing hides the window to the tray and shows the balloon tip instead of leaving a
        /// taskbar entry.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            try
            {
                if (this.WindowState == WindowState.Minimized)
                {
                    this.Hide();

                    notifyIcon.ShowBalloonTip(5);
                }

                base.OnStateChanged(e);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread once per second: refreshes both lists, prunes dead threads and
        /// starts unstarted requests.
        /// </summary>
        private void Updater_Tick(object sender, EventArgs e)
        {
            try
            {
                var messages = ErrorLogger.LoadEntries();

                // Log entries and requests are both reversed so the views list them in reverse of
                // stored order.
                messages.Reverse();
                HistoryListView.ItemsSource = messages;

                // Unfinished requests only, matched on the same field that Exit deletes on when
                // true.
                var uploadRequests = UploadRepository.FindRequests(Query.EQ(StringTable.cj(72157725), false));

                Array.Reverse(uploadRequests);

                UploadListView.ItemsSource = uploadRequests;

                // Dead threads are removed so threads.Count counts live ones only. Upload compares
                // it with 10 to decide whether to start another thread. Upload threads add to the
                // list too, so it is changed only under a lock on it.
                lock (threads)
                {
                    for (int i = 0; i < threads.Count;)
                    {
                        if (!threads[i].IsAlive)
                        {
                            threads.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }


                // IsUploadStarted is set and saved before the thread starts, so the next tick does
                // not start the same request twice. CalculateSize runs here, synchronously, so
                // SizeTotal is complete before any UpdateQueue call compares against it.
                foreach (var request in uploadRequests)
                {
                    if (!request.IsUploadStarted && !request.IsQueued)
                    {
                        request.IsUploadStarted = true;
                        CalculateSize(request, request.LocalPath);
                        UploadRepository.UpdateRequest(request);

                        workRequests.Add(request);

                        var thread = new Thread(() => Upload(request));
                        lock (threads)
                        {
                            threads.Add(thread);
                        }
                        thread.IsBackground = true;
                        thread.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Restores the credential cache from the saved blob when the file exists, else starts
        /// empty, then signs in, saves the updated cache, starts the timer and records the drive's
        /// folders.
        /// </summary>
        private void Authorization()
        {
            try
            {
                System.Threading.Tasks.Task authenticationTask = null;

                MsaAuthenticationProvider msaAuthenticationProvider;
                CredentialCache cache;

                if (File.Exists(GetCacheFile()))
                {
                    cache = new CredentialCache();
                    cache.InitializeCacheFromBlob(File.ReadAllBytes(GetCacheFile()));
                }
                else
                {
                    cache = new CredentialCache();
                }

                msaAuthenticationProvider = new MsaAuthenticationProvider(StringTable.cj(72157522), null, StringTable.cj(72157575), Scopes, cache, new CredentialVault(StringTable.cj(72157522)));

                oneDriveClient = new OneDriveClient(StringTable.cj(72157622), msaAuthenticationProvider, null);

                // Sign-in is started on the UI thread through the dispatcher while this background
                // thread blocks on Wait, so the UI thread itself is never blocked waiting.
                dispatcher.Invoke(() => authenticationTask = msaAuthenticationProvider.AuthenticateUserAsync());

                try
                {
                    authenticationTask.Wait();
                }
                catch (AggregateException e) when (e.InnerException is ServiceException && StringTable.cj(72157650) == ((ServiceException)e.InnerException).Error.Code)
                {
                    System.Windows.MessageBox.Show(StringTable.cj(72157686), StringTable.cj(72157686), MessageBoxButton.OK);
                    oneDriveClient = null;
                }

                if (oneDriveClient != null)
                {
                    // Saved so the next launch can reuse the cached credentials.
                    File.WriteAllBytes(GetCacheFile(), msaAuthenticationProvider.CredentialCache.GetCacheBlob());
                }
                else
                {
                    Process.GetCurrentProcess().Kill();

                    return;
                }

                ErrorLogger.SaveEntry(new ErrorEntry { Message = StringTable.cj(72157210), MessageType = EventKind.Info, Modified = DateTime.Now });

                updater.Start();
                // The cast picks the string overload; a bare null would be ambiguous between the
                // string and Item overloads.
                GenerateDefaultDir((string)null);
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
            }
        }

        /// <summary>
        /// Fetches the root, or the item at a path prefixed with a table string, with the table's
        /// expand value, blocking on Result, and passes the item to the Item overload.
        /// </summary>
        private void GenerateDefaultDir(string path)
        {
            try
            {
                var expand = StringTable.cj(72157240);
                Microsoft.OneDrive.Sdk.Item requestItem;

                if (path == null)
                {
                    requestItem = oneDriveClient.Drive.Root.Request().Expand(expand).GetAsync().Result;
                }
                else
                {
                    requestItem = oneDriveClient.Drive.Root.ItemWithPath(StringTable.cj(72157257) + path).Request().Expand(expand).GetAsync().Result;
                }

                GenerateDefaultDir(requestItem);
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
            }
        }

        /// <summary>
        /// Adds the length of every file under path, recursing into the subfolders that Upload
        /// uploads. A path that throws is logged and left out of the total.
        /// </summary>
        private void CalculateSize(UploadRequest request, string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    foreach (var file in Directory.GetFiles(path))
                    {
                        CalculateSize(request, file);
                    }

                    foreach (var subFolder in Directory.GetDirectories(path))
                    {
                        // Subfolders whose path contains the table string are skipped, the same
                        // test Upload uses, so the total covers only what is uploaded.
                        if (!subFolder.Contains(StringTable.cj(72157249)))
                        {
                            CalculateSize(request, subFolder);
                        }
                    }
                }
                else
                {
                    // Any non-directory path lands here; a missing path makes Length throw, which
                    // is logged and adds nothing.
                    request.SizeTotal += new FileInfo(path).Length;
                }
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
            }
        }

        /// <summary>
        /// Locks the request because several UploadFile threads of one request call this at once.
        /// Worked example: SizeTotal 300 from files of 100 and 200; after the first, 100 &lt; 300;
        /// after the second, 300 &gt;= 300 and IsUploaded becomes true. The &gt;= also covers a
        /// file that grew after CalculateSize.
        /// </summary>
        private void UpdateQueue(UploadRequest request, string file)
        {
            try
            {
                lock (request)
                {
                    request.SizeLoaded += new FileInfo(file).Length;

                    if (request.SizeLoaded >= request.SizeTotal)
                    {
                        request.IsUploaded = true;
                    }

                    UploadRepository.UpdateRequest(request);
                }
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
            }
        }

        /// <summary>
        /// Recursive: the first call passes no paths and takes them from the request. A directory
        /// appends its own name to the remote path; a single file keeps the request's UploadPath as
        /// its remote folder and is placed inside it.
        /// </summary>
        private void Upload(UploadRequest request, string localPath = null, string oneDrivePath = null)
        {
            try
            {
                if (request.IsCancelled)
                {
                    return;
                }

                if (localPath == null)
                {
                    localPath = request.LocalPath;
                    oneDrivePath = request.UploadPath;
                }

                bool isDir = Directory.Exists(localPath);

                if (isDir)
                {
                    var folderName = System.IO.Path.GetFileName(localPath);
                    oneDrivePath = oneDrivePath + StringTable.cj(72157257) + folderName;
                }

                Microsoft.OneDrive.Sdk.Item folder = null;

                // Any failure looking up the remote folder is treated as missing, and the folder
                // is then created.
                try
                {
                    folder = oneDriveClient.ItemWithPath(oneDrivePath).Request().GetAsync().Result;
                }
                catch
                {
                }

                if (folder == null)
                {
                    var postFolder = new Microsoft.OneDrive.Sdk.Item { Folder = new Microsoft.OneDrive.Sdk.Folder() };
                    oneDriveClient.ItemWithPath(oneDrivePath).Request().CreateAsync(postFolder).Wait();
                }

                // Stays empty when localPath is neither a directory nor a file, so nothing is
                // uploaded or counted for it.
                var files = new string[] { };

                if (isDir)
                {
                    files = Directory.GetFiles(localPath);
                }
                else if (File.Exists(localPath))
                {
                    files = new string[] { localPath};
                }

                foreach (var file in files)
                {
                    if (request.IsCancelled)
                    {
                        break;
                    }

                    try
                    {
                        // Only the file name is escaped; the folder part of the remote path is
                        // used as it is.
                        var uriEscaped = oneDrivePath + StringTable.cj(72157257) + System.Uri.EscapeUriString(System.IO.Path.GetFileName(file));

                        Microsoft.OneDrive.Sdk.Item item = null;

                        try
                        {
                            item = oneDriveClient.ItemWithPath(uriEscaped).Request().GetAsync().Result;
                        }
                        catch
                        {
                        }

                        // A remote file that already exists is skipped unless the request
                        // overrides, but its length is still counted so progress can reach
                        // completion.
                        if (item != null && !request.IsOverride)
                        {
                            UpdateQueue(request, file);
                            continue;
                        }

                        // At 10 or more tracked threads the file uploads inline, so this folder
                        // walk waits for it; otherwise it gets its own background thread. The
                        // count is read without the lock and includes threads that ended since the
                        // last prune.
                        if (threads.Count >= 10)
                        {
                            UploadFile(file, uriEscaped, request);
                        }
                        else
                        {
                            var thread = new Thread(() => UploadFile(file, uriEscaped, request));
                            lock (threads)
                            {
                                threads.Add(thread);
                            }
                            thread.IsBackground = true;
                            thread.Start();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failed files are still counted as handled so the request can finish, and
                        // the error goes to the log.
                        UpdateQueue(request, file);
                        AddError(ex);
                    }
                }

                // Subfolders are walked after this folder's files, and not at all once the request
                // is cancelled.
                if (isDir && !request.IsCancelled)
                {
                    foreach (var subFolder in Directory.GetDirectories(localPath))
                    {
                        if (!subFolder.Contains(StringTable.cj(72157249)))
                        {
                            Upload(request, subFolder, oneDrivePath);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
            }
        }


        /// <summary>
        /// Opens the file read-only, uploads its content to the remote path, logs an Uploaded entry
        /// and counts its length. Failures are counted through UpdateQueue as well, so the
        /// request's total can still be reached.
        /// </summary>
        private void UploadFile(string localPath, string uri, UploadRequest request)
        {
            try
            {
                var fileStream = new FileStream(localPath, FileMode.Open, FileAccess.Read);

                if (fileStream != null)
                {
                    try
                    {
                        oneDriveClient.ItemWithPath(uri).Content.Request().PutAsync<Microsoft.OneDrive.Sdk.Item>(fileStream).Wait();

                        ErrorLogger.SaveEntry(new ErrorEntry { Message = localPath, MessageType = EventKind.Uploaded, Modified = System.DateTime.Now });

                        UpdateQueue(request, localPath);
                    }
                    catch (Exception ex)
                    {
                        UpdateQueue(request, localPath);
                        AddError(ex);
                    }
                    fileStream.Close();
                }
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);

                // Reached when the file cannot be opened, among other failures; the file still
                // counts toward SizeLoaded.
                UpdateQueue(request, localPath);
            }
        }

        /// <summary>
        /// Wait wraps failures in an AggregateException, so the inner exception holds the real
        /// cause; a Graph ServiceException is described by its Error text, anything else by the
        /// outer message.
        /// </summary>
        private void AddError(Exception e)
        {
            try
            {
                string message = null;

                if (e.InnerException != null)
                {
                    var serviceException = e.InnerException as Microsoft.Graph.ServiceException;

                    if (serviceException == null)
                    {
                        message = e.Message;
                    }
                    else
                    {
                        message = serviceException.Error.ToString();
                    }
                }
                else
                {
                    message = e.Message;
                }

                ErrorLogger.SaveEntry(new ErrorEntry { Modified = DateTime.Now, MessageType = EventKind.ErrorOneDrive, Message = message });
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Starts the folder walk at level 0, only for a folder item whose first page of children
        /// was returned.
        /// </summary>
        private void GenerateDefaultDir(Microsoft.OneDrive.Sdk.Item requestItem)
        {
            try
            {
                if (requestItem != null && requestItem.Folder != null && requestItem.Children != null && requestItem.Children.CurrentPage != null)
                {
                    GenerateDefaultDir(requestItem.Children.CurrentPage, 0);
                }
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
            }
        }

        /// <summary>
        /// Walks levels 0, 1 and 2 and returns at 3: the children of the start item, their children
        /// and one level more. Each folder's path is its parent path, a separator and its name,
        /// stored once in the paths collection; only CurrentPage of each child list is read.
        /// </summary>
        private void GenerateDefaultDir(IList<Microsoft.OneDrive.Sdk.Item> items, int level)
        {
            try
            {
                if (level > 2)
                {
                    return;
                }

                foreach (var item in items)
                {
                    var path = item.ParentReference.Path + StringTable.cj(72157257) + item.Name;

                    if (item.Folder != null)
                    {
                        // The data mutex is held around each database open so this access is
                        // serialized with other holders of MutexFactory's data mutex.
                        var mutex = MutexFactory.AcquireDataMutex();
                        try
                        {
                            using (var db = new LiteDatabase(UploadRepository.GetDatabasePath()))
                            {
                                var paths = db.GetCollection<OneDrivePath>(StringTable.cj(72157751));


                                if (paths.FindOne(x => x.Path == path) == null)
                                {
                                    paths.Insert(new OneDrivePath { Path = path });
                                }
                            }
                        }
                        finally
                        {
                            mutex.ReleaseMutex();
                        }

                        try
                        {
                            // Every occurrence of a table string is removed from the stored path
                            // before looking it up from the root. A failure on one folder is
                            // ignored so its siblings are still walked.
                            var requestItem = oneDriveClient.Drive.Root.ItemWithPath(path.Replace(StringTable.cj(72157274), string.Empty)).Request().Expand(StringTable.cj(72157240)).GetAsync().Result;

                            if (requestItem.Children != null)
                            {
                                GenerateDefaultDir(requestItem.Children.CurrentPage, level + 1);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
            }
        }



        /// <summary>
        /// The button's Tag holds the request. The flag is set on that object and on the matching
        /// worker object; Upload checks it before each file and before recursing, so files already
        /// handed to threads still finish.
        /// </summary>
        private void CancelRequestClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var buttonSender = sender as System.Windows.Controls.Button;

                var item = buttonSender.Tag as UploadRequest;
                item.IsCancelled = true;
                var workRequest = workRequests.FirstOrDefault(x => x.Id == item.Id);

                if (workRequest != null)
                {
                    workRequest.IsCancelled = true;
                }

                UploadRepository.DeleteRequest(item);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Deletes finished requests that are not queued, then empties a second table-named
        /// collection entirely.
        /// </summary>
        private void CloseDoneRequestsClick(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var request in UploadRepository.GetAllRequests())
                {
                    if (request.IsUploaded && !request.IsQueued)
                    {
                        UploadRepository.DeleteRequest(request);
                    }
                }


                var mutex = MutexFactory.AcquireDataMutex();
                try
                {
                    using (var db = new LiteDatabase(UploadRepository.GetDatabasePath()))
                    {
                        var paths = db.GetCollection<UploadRequest>(StringTable.cj(72158077));
                        paths.DeleteMany(x => true);
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }

        private void AboutClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var about = new AboutDialog { Owner = this };
                about.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Opens the link with the system's default handler; failures are ignored.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Flags every stored and in-memory request, then deletes the whole database file, which
        /// also holds the folder paths stored by GenerateDefaultDir; a delete that fails is only
        /// logged.
        /// </summary>
        private void CancelAllRequestClick(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var item in UploadRepository.GetAllRequests())
                {
                    item.IsCancelled = true;
                    UploadRepository.UpdateRequest(item);
                }

                foreach (var item in workRequests)
                {
                    item.IsCancelled = true;
                }

                File.Delete(UploadRepository.GetDatabasePath());
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Applies only to a request already picked up into workRequests; Upload reads IsOverride
        /// per file, so the change affects files not yet checked.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var checkBox = sender as System.Windows.Controls.CheckBox;
                var item = checkBox.Tag as UploadRequest;

                var request = workRequests.FirstOrDefault(x => x.Id == item.Id);

                if (request != null)
                {
                    request.IsOverride = checkBox.IsChecked.Value;
                    UploadRepository.UpdateRequest(request);
                }

            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }
    }
}

/*
 * Runs two repeating background jobs on System.Timers timers: saving the current editor view and
 * exporting its document. ApplySchedule reads each interval in minutes from AppSettings and starts
 * or stops the matching timer. StopAll and the two properties toggle the timers without changing
 * their intervals. Each job keeps a busy flag, so a tick that arrives before the previous run's
 * callback has fired is skipped.
 */
using App.Search;
using Editor;

namespace Dialogs {
    internal class SyncScheduler {
        private static SyncScheduler sharedInstance;

        private System.Timers.Timer saveTimer = null;
        private System.Timers.Timer exportTimer = null;
        private bool saving = false;
        private bool exporting = false;

        /// <summary>
        /// PollEnabled controls the save timer and SyncEnabled the export timer. Both throw
        /// NullReferenceException after ReleaseTimers.
        /// </summary>
        public bool PollEnabled { get {
                return saveTimer.Enabled;
            } set {
                saveTimer.Enabled = value;
            }
        }

        public bool SyncEnabled { get {
                return exportTimer.Enabled;
            } set {
                exportTimer.Enabled = value;
            }
        }

        public SyncScheduler () {
            saveTimer = new System.Timers.Timer ();
            exportTimer = new System.Timers.Timer ();
            saveTimer.Enabled = false;
            exportTimer.Enabled = false;

            saveTimer.Elapsed += OnSaveElapsed;
            exportTimer.Elapsed += OnExportElapsed;
        }

        public void StopAll () {
            SyncEnabled = false;
            PollEnabled = false;
        }

        public void ApplySchedule () {
            // Zero disables the timer; any other value counts as minutes, so 5 becomes an interval
            // of 300000 ms. A negative value reaches Interval, which rejects values that are not
            // above zero.
            if ( AppSettings.minimumLength == 0 ) {
                saveTimer.Enabled = false;
            } else {
                saveTimer.Interval = AppSettings.minimumLength * 60 * 1000;
                saveTimer.Enabled = true;
            }
            if ( AppSettings.retryLimit == 0 ) {
                exportTimer.Enabled = false;
            } else {
                exportTimer.Interval = AppSettings.retryLimit * 60 * 1000;
                exportTimer.Enabled = true;
            }
        }

        public void ReleaseTimers () {
            if ( saveTimer != null ) {
                saveTimer.Dispose ();
                saveTimer = null;
            }
            if ( exportTimer != null ) {
                exportTimer.Dispose ();
                exportTimer = null;
            }
        }

        /// <summary>
        /// Elapsed handlers run on thread-pool threads. saving is cleared only when the Save
        /// callback runs, so if that callback never runs, no later save starts.
        /// </summary>
        private void RunSave () {
            if ( saving ) {
                return;
            }
            saving = true;
            EditorView.Current ().Save ( ( result ) => {
                saving = false;
            } );

        }

        private void RunExport () {
            // Works the same way as RunSave, with its own flag, so a save and an export can run at
            // the same time.
            if ( exporting ) {
                return;
            }
            exporting = true;
            EditorView.Current ().ExportDocument ( ( result ) => {
                exporting = false;
            } );
        }

        public static SyncScheduler GetSharedInstance () {
            if ( sharedInstance == null ) {
                sharedInstance = new SyncScheduler ();
            }
            return sharedInstance;
        }

        private void OnSaveElapsed (object sender, System.Timers.ElapsedEventArgs e) {
            RunSave ();
        }

        private void OnExportElapsed (object sender, System.Timers.ElapsedEventArgs e) {
            RunExport ();
        }
    }
}

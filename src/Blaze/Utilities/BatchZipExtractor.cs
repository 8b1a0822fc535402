/*
 * Extracts a batch of zip archives into their folders on a single background thread. Add opens
 * each archive at once and adds its entry count to the total. Start begins the thread. Callers
 * then poll IsDone, Progress and LastError.
 */
using System.Threading;
using Ionic.Zip;
using System.Collections.Generic;
using System;
using Blaze.Framework;

namespace Blaze.Utilities
{
	public class BatchZipExtractor
	{
		private int mExtractedEntriesCount;
		private int mPendingEntriesCount;
		private readonly Thread mThread;
		private readonly List<Task> mTasks = new List<Task>();
		public bool IsDone { get; private set; }
		public string LastError { get; private set;}
		public float Progress { get; private set; }

		public BatchZipExtractor(){
			mThread = new Thread(run);
		}

		public void Add(string srcPath, string dstPath)
		{			
			var task = new Task() {
				From = ZipFile.Read(srcPath),
				To = dstPath,
			};

			mTasks.Add(task);

			// The total is counted before any extraction, so Progress can be computed against it.
			mPendingEntriesCount+=task.From.Count;
		}

		/// <summary>
		/// This can run only once, because a Thread cannot be started twice. With nothing added, it
		/// is done immediately.
		/// </summary>
		public void Start(){			
			if(mTasks.Count == 0){
				IsDone = true;
				Progress = 1;
				return;
			}

			mThread.Start();
		}

		private void onProgress(object sender, ExtractProgressEventArgs e){
			// Only the event fired before each entry counts. With 30 + 10 entries, Progress is 0.5
			// after 20 such events.
			if(e.EventType != ZipProgressEventType.Extracting_BeforeExtractEntry ) return;
			mExtractedEntriesCount++;
			Progress = (float)mExtractedEntriesCount / (float)mPendingEntriesCount;
		}

		private void run(){
			try{
				for(int i = 0;i < mTasks.Count;i++){
					var task = mTasks[i];
					FileUtility.EnsureDirectory(task.To);

					using(var zip = task.From) {
						zip.ExtractProgress += onProgress;
						zip.ExtractAll(task.To, ExtractExistingFileAction.OverwriteSilently);						
					}
				}

				// Progress is set to 1 once every archive is extracted.
				Progress = 1;
			}catch(Exception e){
				// On failure, Progress keeps its partial value and IsDone still becomes true.
				// Callers must check LastError.
				LastError = e.Message;
			}finally{
				// Archives left unextracted by a failure are closed too.
				foreach(var task in mTasks){
					task.From.Dispose();
				}
				IsDone = true;
			}
		}

		struct Task{
			public ZipFile From;
			public string To;
		}
    }
}

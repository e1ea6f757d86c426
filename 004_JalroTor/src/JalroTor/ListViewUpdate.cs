using System;
using System.Collections.Generic;
using System.ComponentModel;
using Aldavo.Common.DataTypes.PurchaseSync;
using Aldavo.Common;

namespace JalroTor
{
    internal abstract class ListViewUpdate : IListViewUpdate
    {
        protected SkinListViewNew listView;
        public abstract void UpdateData(Object aData);

        public ListViewUpdate(SkinListViewNew aSkinListViewNew)
        {
            listView = aSkinListViewNew;
        }

        public void UpdateProcessingMode(bool bEnable)
        {
            if (listView == null)
                return;

            if (bEnable)
            {
                listView.EnableProcessingMode();
            }
            else
            {
                listView.DisableProcessingMode();
            }
        }

    }

    internal class UpdateStrategyFactory
    {
        public static IListViewUpdate CreateUpdateStrategy(SkinListViewNew aSkinListViewNew, UpdateTypes aUpdateTypes)
        {
            IListViewUpdate listViewUpdateStrategy = null;

            switch (aUpdateTypes)
            {
                case UpdateTypes.UT_BATCH:
                    listViewUpdateStrategy = new ListViewBatchUpdate(aSkinListViewNew);
                    break;
                case UpdateTypes.UT_ITEM:
                    listViewUpdateStrategy = new ListViewItemUpdate(aSkinListViewNew);
                    break;
                default:
                    listViewUpdateStrategy = null;
                    break;
            }

            return listViewUpdateStrategy;
        }
    }



    internal class ListViewBatchUpdate : ListViewUpdate
    {
        public ListViewBatchUpdate(SkinListViewNew aSkinListViewNew)
            : base(aSkinListViewNew)
        {
        }

        public override void UpdateData(Object aData)
        {
            listView.Update(aData as Dictionary<EContentFilter, List<HistoryData>>);
        }
    }

    internal class ListViewItemUpdate : ListViewUpdate
    {
        public ListViewItemUpdate(SkinListViewNew aSkinListViewNew)
            : base(aSkinListViewNew)
        {
        }

        public override void UpdateData(Object aData)
        {
            HistoryData historyData = (HistoryData)aData;

            listView.Update(historyData);
        }
    }

    internal class ListViewUpdater
    {
        protected readonly SkinListViewNew listView;
        protected readonly IListViewUpdate updateStrategy;

        protected System.Threading.TimerCallback timerCallBack;
        protected System.Threading.Timer timer;
        protected BackgroundWorker backgroundWorker;

        protected System.Collections.Queue queue;


        public ListViewUpdater(SkinListViewNew aSkinListViewNew, UpdateTypes aUpdateTypes)
        {
            listView = aSkinListViewNew;
            updateStrategy = UpdateStrategyFactory.CreateUpdateStrategy(aSkinListViewNew, aUpdateTypes);

            queue = new System.Collections.Queue();

            backgroundWorker = new BackgroundWorker();
            timerCallBack = new System.Threading.TimerCallback(TimerDelegate);
            timer = new System.Threading.Timer(timerCallBack, null, -1, -1);

            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
        }

        public void UpdateQueue(Object aData)
        {
            lock (queue.SyncRoot)
            {
                if (queue.Count == 0)
                {
                    updateStrategy.UpdateProcessingMode(true);
                    timer.Change(100, -1);
                }

                queue.Enqueue(aData);
            }
        }

        void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // the list is cleared and filled on the UI's thread, where it is painted and takes clicks (a list's two
            // updaters did it at once on worker threads, also after one of them had shown the list again)
            if (e.Argument != null)
                listView.GetMainForm().Invoke((System.Windows.Forms.MethodInvoker)delegate { updateStrategy.UpdateData(e.Argument); });
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (queue.SyncRoot)
            {
                if (queue.Count == 0)
                {
                    updateStrategy.UpdateProcessingMode(false);
                }
                else
                {
                    timer.Change(100, -1);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void TimerDelegate(Object stateInfo)
        {
            object aData = null;

            if (!backgroundWorker.IsBusy)
            {
                lock (queue.SyncRoot)
                {
                    if (queue.Count > 0)
                    {
                        aData = queue.Dequeue();
                    }
                }

                backgroundWorker.RunWorkerAsync(aData);
            }
        }
    }
}

/*
 * Hosts the main screen's child views, switches among them when the menu control raises its
 * events, and keeps the window view model's summary counts current. Init needs the control to sit
 * inside a window whose DataContext is a MainViewModel. It shows the loading panel, waits briefly
 * off the UI thread, then on the UI context wires the menu events, initialises the child views,
 * loads summary, favorite and product data, and starts a one-minute timer that reloads the counts
 * until the window closes. Most work goes through Post on the captured context, so it runs later,
 * in queue order, on the UI thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using PelnoZa.Management;
using PelnoZa.View.UserControls.SubControls;
using PelnoZa.ViewModel;

namespace PelnoZa.View.UserControls
{
    /// <summary>
    /// MainControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainControl : UserControl
    {
        #region
        /// <summary>
        /// Captured in the constructor from the thread building the control; each Post below queues
        /// its callback back onto that thread, which lets code started with Task.Run reach WPF
        /// elements.
        /// </summary>
        System.Threading.SynchronizationContext synchronizationContext;

        private DispatcherTimer Timer = new DispatcherTimer();
        #endregion

        #region 생성자
        public MainControl()
        {
            InitializeComponent();

            // Must be read here, while still on the UI thread; inside Task.Run,
            // SynchronizationContext.Current would not be the UI context.
            synchronizationContext = System.Threading.SynchronizationContext.Current;

            // Every minute Timer_Tick refreshes the three summary counts; the timer does not tick
            // until Init starts it, and the window's Closing event stops it.
            Timer.Interval = TimeSpan.FromMinutes(1);
            Timer.Tick += new EventHandler(Timer_Tick);
        }
        #endregion
        #region 이벤트
        private void MainControl_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Timer.Stop();
        }
        #endregion

        #region 메서드
        /// <summary>
        /// Task.Run returns right after posting, so the caller continues before the panel changes;
        /// the visibility is set when the UI thread reaches the posted callback.
        /// </summary>
        public async void ShowHideLoadingPanel(bool visible)
        {
            await Task.Run(() =>
            {  
                synchronizationContext.Post(new System.Threading.SendOrPostCallback((o) =>
                {
                    LoadingPanel.DeferedVisibility = visible;
                }), null);
            });
        }
        public async void Init()
        {
            ShowHideLoadingPanel(true);
            // The 500 ms delay runs on a pool thread, leaving the UI thread free to draw the
            // loading panel before the initialisation work is queued.
            await Task.Run(async () =>
            {
                await Task.Delay(500);

                synchronizationContext.Post(new System.Threading.SendOrPostCallback((o) =>
                {
                // Menu events get their handlers here, so menu switches reach the child views only
                // after Init has run.
                mainMenuControl.OnPrevMenuJob += new MainMenuControl.MenuJobDelegate(MainMenuControl_OnPrevMenuJob);
                    mainMenuControl.OnMenuJob += new MainMenuControl.MenuJobDelegate(MainMenuControl_OnMenuJob);
                    homeControl.Init();
                    customerControl.Init();
                    cleanProcessControl.Init();
                    statisticsControl.Init();
                    boardControl.Init();
                    settingseControl.Init();
                    presentConditionControl.Init();
                    outAndSubControl.Init();
                    moneyBookControl.Init();

                // These three calls only queue further callbacks, so their data loads run after
                // this callback returns, in the order queued.
                GetSummaryDatas();

                    GetFavorite();

                    GetProducts();
                    (Window.GetWindow(this).DataContext as MainViewModel).SetNewOrderArriivedAction(OnNewOrderArrived);

                    // Stopping the timer on Closing keeps Tick from queuing more loads once the
                    // window starts to close.
                    Window.GetWindow(this).Closing += MainControl_Closing;
                    Timer.Start();

                    ShowHideLoadingPanel(false);
                }), null);
            });



        }

    private void GetFavorite()
        {
            synchronizationContext.Post(new System.Threading.SendOrPostCallback((o) =>
            {
                ProductManager.Favorites = ProductManager.Instance.GetFavorite(UserManager.Instance.MemberInfo.agencyId);
            }
            ), null);
        }
        private void GetProducts()
        {
            synchronizationContext.Post(new System.Threading.SendOrPostCallback((o) =>
            {
                ProductManager.Categories = ProductManager.Instance.GetAllCategories();
                ProductManager.Products = ProductManager.Instance.GetAll(UserManager.Instance.MemberInfo.agencyId);
            }
            ), null);
        }

        private void OnNewOrderArrived()
        {
            synchronizationContext.Post(new System.Threading.SendOrPostCallback((o) =>
            {
            }
            ), null);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            GetSummaryDatas();
        }

        /// <summary>
        /// Runs on each Tick and once from Init; the outer Post queues the three loaders, and each
        /// of them posts again, so every manager call runs as its own UI callback.
        /// </summary>
        private void GetSummaryDatas()
        {
            synchronizationContext.Post(new System.Threading.SendOrPostCallback((o) =>
            {
                GetNotReadCount();
                GetTotalMissAmount();
                GetTotalTodayAmount();
            }
            ), null);
        }

        /// <summary>
        /// A null result from the manager shows as 0; otherwise its count field is written to the
        /// window view model, as in the two loaders below.
        /// </summary>
        private void GetTotalMissAmount()
        {
            synchronizationContext.Post(new System.Threading.SendOrPostCallback((o) =>
            { 
                var result = OrderManager.Instance.GetTotalMissAmount(UserManager.Instance.MemberInfo.agencyId);
                (Window.GetWindow(this).DataContext as MainViewModel).TotalMissAmount = result == null ? 0 : result.count;
            }
            ), null);
        }
        private void GetTotalTodayAmount()
        {
            synchronizationContext.Post(new System.Threading.SendOrPostCallback((o) =>
            {
                var result = PaymentManager.Instance.GetTodayTotalAmount(UserManager.Instance.MemberInfo.agencyId);
                (Window.GetWindow(this).DataContext as MainViewModel).TotalTodayAmount = result == null ? 0 : result.count;
            }
            ), null);
        }

        private void GetNotReadCount()
        {
            synchronizationContext.Post(new System.Threading.SendOrPostCallback((o) =>
            {
                var result = OrderManager.Instance.GetNotReadCount(UserManager.Instance.MemberInfo.agencyId);
                (Window.GetWindow(this).DataContext as MainViewModel).NotReadCount = result == null ? 0 : result.count;
            }
            ), null);
        }

        /// <summary>
        /// Maps a MainMenuControl.MenuID to its hosted view, e.g. 3 gives customerControl; IDs with
        /// no case, such as UNKNOWN, SOURCING_MENU, EXIT_MENU, MIN_MENU and MAX_MENU, give null.
        /// </summary>
        private ICustomUserControl selectMenuControl(int menuID)
        {
            ICustomUserControl control = null;
            switch (menuID)
            {
                case MainMenuControl.MenuID.HOME_MENU: { control = homeControl; break; }
                case MainMenuControl.MenuID.CLEAN_PROCESS_MENU: { control = cleanProcessControl; break; }
                case MainMenuControl.MenuID.CUSTOMER_MENU: { control = customerControl; break; }
                case MainMenuControl.MenuID.PRESENT_CONDITION_MENU: { control = presentConditionControl; break; }
                case MainMenuControl.MenuID.OUT_AND_SUB_MENU: { control = outAndSubControl; break; }
                case MainMenuControl.MenuID.STATISTICS_MENU: { control = statisticsControl; break; }
                case MainMenuControl.MenuID.BOARD_MENU: { control = boardControl; break; }
                case MainMenuControl.MenuID.SETTING_MENU: { control = settingseControl; break; }
                case MainMenuControl.MenuID.REMOTE_MENU: { control = remoteControl; break; }
                case MainMenuControl.MenuID.MONEYBOOK_MENU: { control = moneyBookControl; break; }
            }

            return control;


        }

        /// <summary>
        /// Raised for the menu being left, before the new menu's OnMenuJob. A null from
        /// selectMenuControl throws at the call and the empty catch absorbs it, so an unmapped ID
        /// does nothing.
        /// </summary>
        private async void MainMenuControl_OnPrevMenuJob(int menuID)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(new System.Threading.SendOrPostCallback((o) =>
                {
                    try
                    {
                        selectMenuControl(menuID).PrevMenuJob();
                    }
                    catch
                    {
                    }
                }), null);
            });
        }

        private async void CustomerInfoControl_OnMemberInfoJob(int menuID)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(new System.Threading.SendOrPostCallback((o) =>
                {
                    try
                    {
                        selectMenuControl(menuID).PrevMenuJob();
                    }
                    catch
                    {
                    }
                }), null);
            });
        }


        /// <summary>
        /// EXIT_MENU returns before any work, so no view gets a job for it; the empty catch absorbs
        /// any exception from the chosen view's MenuJob.
        /// </summary>
        private async void MainMenuControl_OnMenuJob(int menuID)
        {

            if (menuID == MainMenuControl.MenuID.EXIT_MENU) return;

            await Task.Run(() =>
            {
                synchronizationContext.Post(new System.Threading.SendOrPostCallback((o) =>
                {
                    try
                    {
                        selectMenuControl(menuID).MenuJob();
                    }
                    catch
                    {
                    }
               }), null);
            });
        }
        #endregion
    }
}

/*
 * Item view models for data binding (order details, product categories, agency products, dongs,
 * apartments, members and orders). Each wraps one value object and raises PropertyChanged through
 * MvvmLight when that object or a flag is replaced. Bound buttons use ICommand properties created
 * in each constructor as RelayCommands, and each command forwards to an Action callback that the
 * owner registers through a setter method and that receives the item itself. Most forwarders skip
 * a missing callback, but some call it without a check, so the owner must register those callbacks
 * before the command can fire. Changes made inside a wrapped value object raise no notification
 * from these classes.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Specialized;
using System.Windows.Input;
using PelnoZa.Log;
using PelnoZa.Management;
using PelnoZa.VO;

namespace PelnoZa.View.ViewModel
{
    /// <summary>
    /// Wraps one OrderDetailVO. The memo, picture, color and delete commands go to optional
    /// callbacks, while the two money commands change prdAddpc directly.
    /// </summary>
    public class OrderDetailViewModel : ObservableObject
    {
        private static ILogger logger = new Logger(typeof(AgencyProductViewModel));

        /// <summary>
        /// Each callback stays null until its setter is called, and until then the matching command
        /// does nothing.
        /// </summary>
        private Action<OrderDetailViewModel> showPictureAction, showMemoAction, deleteAction, selectColorAction;
        private OrderDetailVO orderDetail;
        private bool? isChecked;
        private bool? bHasPicture;

        /// <summary>
        /// Every instance returns the same static collection from RepairItemInfoManager, so a
        /// change there shows in all items; this property itself raises no change notification.
        /// </summary>
        public StringCollection RepairItems
        {
            get { return RepairItemInfoManager.repairItemsString; }
        }

        public ICommand showMemoCommand { get; set; }
        public ICommand showPictureCommand { get; set; }
        public ICommand selectColorCommand { get; set; }
        public ICommand deleteMeCommand { get; set; }
        public ICommand upMoneyCommand { get; set; }
        public ICommand downMoneyCommand { get; set; }

        /// <summary>
        /// The commands are created once here. Replacing a callback later through its setter
        /// changes what the same command does without rebinding.
        /// </summary>
        public OrderDetailViewModel()
        {
            showMemoCommand = new RelayCommand(ShowMemo);
            showPictureCommand = new RelayCommand(ShowPicture);
            selectColorCommand = new RelayCommand(SelectColor);
            deleteMeCommand = new RelayCommand(DeleteMe);
            upMoneyCommand = new RelayCommand(UpMoney);
            downMoneyCommand = new RelayCommand(DownMoney);
        }

        /// <summary>
        /// Builds a new view model around a fresh OrderDetailVO, copying the listed fields one by
        /// one. Fields not listed, such as userPhoto1 to userPhoto5, are not copied. Callbacks,
        /// IsChecked, hasPicture and isPayMode start at their defaults. Throws
        /// NullReferenceException if OrderDetail was never set.
        /// </summary>
        public OrderDetailViewModel Clone()
        {
            OrderDetailViewModel c = new OrderDetailViewModel();
            OrderDetailVO child = new OrderDetailVO();
            child.idx = orderDetail.idx;
            child.nfcId = orderDetail.nfcId;
            child.orderSn = orderDetail.orderSn;
            child.ctgryCode = orderDetail.ctgryCode;
            child.ctgryNm = orderDetail.ctgryNm;
            child.prdCode = orderDetail.prdCode;
            child.prdNm = orderDetail.prdNm;
            child.prdPc = orderDetail.prdPc;
            child.prdQy = orderDetail.prdQy;
            child.prdAddpc = orderDetail.prdAddpc;
            child.prdColor = orderDetail.prdColor;
            child.prdSttus = orderDetail.prdSttus;
            child.ironing = orderDetail.ironing;
            child.quickClean = orderDetail.quickClean;
            child.tagId = orderDetail.tagId;
            child.userId = orderDetail.userId;
            child.userMemo = orderDetail.userMemo;
            child.storeMemo = orderDetail.storeMemo;
            // Assigns the field rather than the property, so no PropertyChanged is raised; nothing
            // can be subscribed to the new instance yet.
            c.orderDetail = child;
            return c;
        }

        /// <summary>
        /// Treats a null surcharge as 0 and adds the member's upDownAmount, so null with an amount
        /// of 1000 becomes 1000. Requires OrderDetail and UserManager.Instance.MemberInfo to be
        /// set. Only the value object changes, and this class raises no PropertyChanged for it.
        /// </summary>
        private void UpMoney()
        {
            if (OrderDetail.prdAddpc == null)
            {
                OrderDetail.prdAddpc = 0;
            }
            OrderDetail.prdAddpc += UserManager.Instance.MemberInfo.upDownAmount;
        }

        /// <summary>
        /// Starts from 0 when the surcharge is null, as UpMoney does, then subtracts. No lower
        /// bound is applied, so 0 with an amount of 1000 becomes -1000.
        /// </summary>
        private void DownMoney()
        {
            if (OrderDetail.prdAddpc == null)
            {
                OrderDetail.prdAddpc = 0;
            }
            OrderDetail.prdAddpc -= UserManager.Instance.MemberInfo.upDownAmount;
        }

        private void ShowPicture()
        {
            if (showPictureAction != null)
            {
                showPictureAction(this);
            }
        }

        /// <summary>
        /// Registers the handler that ShowPicture calls with this instance. Passing null turns
        /// showPictureCommand back into a no-op; the other setters in this class work the same way.
        /// </summary>
        public void SetShowPicture(Action<OrderDetailViewModel> showPictureAction)
        {
            this.showPictureAction = showPictureAction;
        }

        private void ShowMemo()
        {
            if (showMemoAction != null)
            {
                showMemoAction(this);
            }
        }

        public void SetShowMemo(Action<OrderDetailViewModel> showMemoAction)
        {
            this.showMemoAction = showMemoAction;
        }

        private void DeleteMe()
        {
            if (deleteAction != null)
            {
                deleteAction(this);
            }
        }

        public void SetDeleteAction(Action<OrderDetailViewModel> deleteAction)
        {
            this.deleteAction = deleteAction;
        }

        private void SelectColor()
        {
            if (selectColorAction != null)
            {
                selectColorAction(this);
            }
        }

        public void SetSelectColorAction(Action<OrderDetailViewModel> selectColorAction)
        {
            this.selectColorAction = selectColorAction;
        }

        /// <summary>
        /// Replacing the value object raises OrderDetail, so bindings to its inner fields read them
        /// again from the new object.
        /// </summary>
        public OrderDetailVO OrderDetail
        {
            get { return orderDetail; }
            set
            {
                orderDetail = value;
                RaisePropertyChanged(() => OrderDetail);
            }
        }

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }

        /// <summary>
        /// Bindings must use this lower-case name. The value is null until it is assigned, for
        /// example by SetHasPicture.
        /// </summary>
        public bool? hasPicture
        {
            get { return bHasPicture; }
            set
            {
                bHasPicture = value;
                RaisePropertyChanged(() => hasPicture);
            }
        }

        /// <summary>
        /// A plain auto-property, so setting it raises no PropertyChanged and a later change is not
        /// pushed to bindings.
        /// </summary>
        public bool isPayMode
        {
            get;
            set;
        }

        /// <summary>
        /// Resets to false first, then sets true if any of the five photo fields is non-empty; a
        /// null OrderDetail leaves it false. A true result raises PropertyChanged twice, once per
        /// assignment.
        /// </summary>
        public void SetHasPicture()
        {
            hasPicture = false;
            if(OrderDetail != null)
            {
                if(!string.IsNullOrEmpty(OrderDetail.userPhoto1) || 
                    !string.IsNullOrEmpty(OrderDetail.userPhoto2) ||
                    !string.IsNullOrEmpty(OrderDetail.userPhoto3) ||
                    !string.IsNullOrEmpty(OrderDetail.userPhoto4) ||
                    !string.IsNullOrEmpty(OrderDetail.userPhoto5))
                {
                    hasPicture = true;
                }
            }
        }
    }

    /// <summary>
    /// Wraps one category. Selecting it, through the command or through SelectMe, calls the select
    /// callback with no null check, so SetSelectAction must run first or a NullReferenceException
    /// is thrown.
    /// </summary>
    public class ProductCategoryViewModel : ObservableObject
    {
        private static ILogger logger = new Logger(typeof(ProductCategoryViewModel));

        private Action<ProductCategoryViewModel> selectAction;
        private ProductCategoryAgencyProductsVO category;
        /// <summary>
        /// These are plain bools, so they start false, unlike the nullable flags on the other view
        /// models here.
        /// </summary>
        private bool isChecked, isFav;

        public ICommand selectMeCommand { get; set; }

        public ProductCategoryViewModel()
        {
            selectMeCommand = new RelayCommand(SelectMeCommand);
        }

        private void SelectMeCommand()
        {
            selectAction(this);
        }

        /// <summary>
        /// Lets code trigger the same callback as selectMeCommand without going through the
        /// binding.
        /// </summary>
        public void SelectMe()
        {
            selectAction(this);
        }

        public void SetSelectAction(Action<ProductCategoryViewModel> selectAction)
        {
            this.selectAction = selectAction;
        }

        public ProductCategoryAgencyProductsVO Category
        {
            get { return category; }
            set
            {
                category = value;
                RaisePropertyChanged(() => Category);
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }

        public bool IsFav
        {
            get { return isFav; }
            set
            {
                isFav = value;
                RaisePropertyChanged(() => IsFav);
            }
        }
    }

    /// <summary>
    /// Wraps one AgencyProductVO. Each of its five commands forwards to an optional callback and
    /// does nothing while that callback is unset.
    /// </summary>
    public class AgencyProductViewModel : ObservableObject
    {
        private static ILogger logger = new Logger(typeof(AgencyProductViewModel));

        private Action<AgencyProductViewModel> removeAction, habitueAction, downAction, upAction, addAction;
        private AgencyProductVO product;

        public ICommand addMeCommand { get; set; }
        public ICommand upCommand { get; set; }
        public ICommand downCommand { get; set; }
        public ICommand habitueCommand { get; set; }
        public ICommand removeCommand { get; set; }

        public AgencyProductViewModel()
        {
            addMeCommand = new RelayCommand(AddMe);
            upCommand = new RelayCommand(Up);
            downCommand = new RelayCommand(Down);
            habitueCommand = new RelayCommand(Habitue);
            removeCommand = new RelayCommand(Remove);
        }

        private void Remove()
        {
            if (removeAction != null)
            {
                removeAction(this);
            }
        }

        public void SetRemoveAction(Action<AgencyProductViewModel> removeAction)
        {
            this.removeAction = removeAction;
        }

        private void Habitue()
        {
            if(habitueAction != null)
            {
                habitueAction(this);
            }
        }

        public void SetHabitueAction(Action<AgencyProductViewModel> habitueAction)
        {
            this.habitueAction = habitueAction;
        }

        private void Down()
        {
            if (downAction != null)
            {
                downAction(this);
            }
        }

        public void SetDownAction(Action<AgencyProductViewModel> downAction)
        {
            this.downAction = downAction;
        }

        private void Up()
        {
            if (upAction != null)
            {
                upAction(this);
            }
        }

        public void SetUpAction(Action<AgencyProductViewModel> upAction)
        {
            this.upAction = upAction;
        }

        private void AddMe()
        {
            if(addAction != null)
            {
                addAction(this);
            }
        }

        public void SetAddAction(Action<AgencyProductViewModel> addAction)
        {
            this.addAction = addAction;
        }

        /// <summary>
        /// Replacing the product raises Product; edits made inside the value object are not
        /// announced here.
        /// </summary>
        public AgencyProductVO Product
        {
            get { return product; }
            set
            {
                product = value;
                RaisePropertyChanged(() => Product);
            }
        }
    }

    /// <summary>
    /// Wraps one DongVO with a single delete command. DeleteDongAction is the setter for its
    /// callback, and DeleteDong calls that callback with no null check, so it must be registered
    /// before the command is used.
    /// </summary>
    public class DongInfoViewModel : ObservableObject
    {
        private static ILogger logger = new Logger(typeof(DongInfoViewModel));

        private DongVO dong;
        private Action<DongInfoViewModel> deleteDongAction;

        public ICommand DeleteDongCommand { get; set; }

        public DongVO Dong
        {
            get { return dong; }
            set
            {
                dong = value;
                RaisePropertyChanged(() => Dong);
            }
        }

        public DongInfoViewModel()
        {
            DeleteDongCommand = new RelayCommand(DeleteDong);
        }

        private void DeleteDong()
        {
            deleteDongAction(this);
        }

        public void DeleteDongAction(Action<DongInfoViewModel> deleteDongAction)
        {
            this.deleteDongAction = deleteDongAction;
        }
    }

    /// <summary>
    /// Works like DongInfoViewModel, but for ApartInfoVO. The callback is registered through
    /// DeleteApartAction and invoked without a null check.
    /// </summary>
    public class ApartInfoViewModel : ObservableObject
    {
        private static ILogger logger = new Logger(typeof(ApartInfoViewModel));

        private ApartInfoVO apartInfo;
        private Action<ApartInfoViewModel> deleteApartAction;

        public ICommand DeleteApartCommand { get; set; }

        public ApartInfoVO ApartInfo
        {
            get { return apartInfo; }
            set
            {
                apartInfo = value;
                RaisePropertyChanged(() => ApartInfo);
            }
        }

        public ApartInfoViewModel()
        {
            // The command's handler is AddApart, which only forwards to the callback registered
            // through DeleteApartAction.
            DeleteApartCommand = new RelayCommand(AddApart);
        }

        private void AddApart()
        {
            deleteApartAction(this);
        }

        public void DeleteApartAction(Action<ApartInfoViewModel> deleteApartAction)
        {
            this.deleteApartAction = deleteApartAction;
        }
    }

    /// <summary>
    /// Wraps one MemberVO with eight commands. Each forwards to a callback registered by its own
    /// setter and is skipped while that callback is unset. checkCommand goes to the checkbox_click
    /// callback rather than toggling IsChecked itself.
    /// </summary>
    public class MemberViewModel : ObservableObject
    {
        private static ILogger logger = new Logger(typeof(MemberViewModel));

        private Action<MemberViewModel> checkbox_click, unpayPayAction, updateAction, orderAction, habitueAction, gradeAction, pushYnAction, smsYnAction;
        private MemberVO member;
        /// <summary>
        /// Nullable flags and counts stay null until the owner assigns them. Each setter below
        /// raises PropertyChanged even when the value is unchanged.
        /// </summary>
        private bool? isChecked, isMyMember;
        private int? totalItems, checkItems;

        public ICommand updateMeCommand { get; set; }
        public ICommand orderMeCommand { get; set; }
        public ICommand habitueMeCommand { get; set; }
        public ICommand pushYnMeCommand { get; set; }
        public ICommand smsYnMeCommand { get; set; }
        public ICommand unpayPayCommand { get; set; }
        public ICommand checkCommand { get; set; }
        public ICommand gradeCommand { get; set; }

        public MemberViewModel()
        {
            updateMeCommand = new RelayCommand(UpdateMe);
            orderMeCommand = new RelayCommand(OrderMe);
            // Handlers whose names start with Set only invoke callbacks and change no state in
            // this class.
            habitueMeCommand = new RelayCommand(SetHabitueMe);
            pushYnMeCommand = new RelayCommand(SetPushYnMe);
            smsYnMeCommand = new RelayCommand(SetSMSYnMe);
            unpayPayCommand = new RelayCommand(SetUnpayPayMe);
            checkCommand = new RelayCommand(SetCheckbox_Click);
            gradeCommand = new RelayCommand(SetGradeMe);
        }

        private void SetCheckbox_Click()
        {
            if (checkbox_click != null)
            {
                checkbox_click(this);
            }
        }

        public void SetCheckbox_ClickAction(Action<MemberViewModel> checkbox_click)
        {
            this.checkbox_click = checkbox_click;
        }

        private void SetUnpayPayMe()
        {
            if (unpayPayAction != null)
            {
                unpayPayAction(this);
            }
        }

        public void SetUnpayPayAction(Action<MemberViewModel> unpayPayAction)
        {
            this.unpayPayAction = unpayPayAction;
        }

        private void UpdateMe()
        {
            if (updateAction != null)
            {
                updateAction(this);
            }
        }

        public void SetUpdateAction(Action<MemberViewModel> updateAction)
        {
            this.updateAction = updateAction;
        }

        private void OrderMe()
        {
            if (orderAction != null)
            {
                orderAction(this);
            }
        }

        public void SetOrderAction(Action<MemberViewModel> orderAction)
        {
            this.orderAction = orderAction;
        }

        private void SetHabitueMe()
        {
            if (habitueAction != null)
            {
                habitueAction(this);
            }
        }

        public void SetHabitueAction(Action<MemberViewModel> habitueAction)
        {
            this.habitueAction = habitueAction;
        }

        private void SetGradeMe()
        {
            if (gradeAction != null)
            {
                gradeAction(this);
            }
        }

        public void SetGradeAction(Action<MemberViewModel> gradeAction)
        {
            this.gradeAction = gradeAction;
        }

        private void SetPushYnMe()
        {
            if (pushYnAction != null)
            {
                pushYnAction(this);
            }
        }

        public void SetPushYnAction(Action<MemberViewModel> pushYnAction)
        {
            this.pushYnAction = pushYnAction;
        }

        private void SetSMSYnMe()
        {
            if (smsYnAction != null)
            {
                smsYnAction(this);
            }
        }

        public void SetSMSYnAction(Action<MemberViewModel> smsYnAction)
        {
            this.smsYnAction = smsYnAction;
        }

        /// <summary>
        /// Replacing the member raises Member; edits made inside the value object are not announced
        /// here.
        /// </summary>
        public MemberVO Member
        {
            get { return member; }
            set
            {
                member = value;
                RaisePropertyChanged(() => Member);
            }
        }

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }

        public bool? IsMyMember
        {
            get { return isMyMember; }
            set
            {
                isMyMember = value;
                RaisePropertyChanged(() => IsMyMember);
            }
        }

        /// <summary>
        /// TotalItems and CheckItems are only stored and published here; nothing in this class
        /// computes them.
        /// </summary>
        public int? TotalItems
        {
            get { return totalItems; }
            set
            {
                totalItems = value;
                RaisePropertyChanged(() => TotalItems);
            }
        }

        public int? CheckItems
        {
            get { return checkItems; }
            set
            {
                checkItems = value;
                RaisePropertyChanged(() => CheckItems);
            }
        }
    }

    /// <summary>
    /// Wraps one OrderOrderDetailsVO with ten commands. Eight forward to guarded callbacks.
    /// ShowPicterMe and ShowMemoMe call showPicture and showMemo without a check, so
    /// SetShowPictureAction and SetShowMemoAction must run before those two commands are used.
    /// </summary>
    public class OrderOrderDetailsViewModel : ObservableObject
    {
        private static ILogger logger = new Logger(typeof(OrderOrderDetailsViewModel));

        private Action<OrderOrderDetailsViewModel> checkbox_click, showAction, updateAction, payAction, orderAction, changetOutDateAction, setContainerAction, delteAction;
        /// <summary>
        /// These two fields have default private access and are the only callbacks in this class
        /// invoked without a null check.
        /// </summary>
        Action<OrderOrderDetailsViewModel> showPicture, showMemo;
        private OrderOrderDetailsVO order;
        private bool? isChecked, isEnabled;
        private int? receiptNo;

        public ICommand updateMeCommand { get; set; }
        public ICommand deleteMeCommand { get; set; }
        public ICommand showPictureCommand { get; set; }
        public ICommand showMemoCommand { get; set; }
        public ICommand setContainerCommand { get; set; }
        public ICommand changeOutDateCommand { get; set; }
        public ICommand orderCommand { get; set; }
        public ICommand payCommand { get; set; }
        public ICommand showCommand { get; set; }
        public ICommand checkCommand { get; set; }

        public OrderOrderDetailsViewModel()
        {
            updateMeCommand = new RelayCommand(UpdateMe);
            deleteMeCommand = new RelayCommand(DeleteMe);
            showPictureCommand = new RelayCommand(ShowPicterMe);
            showMemoCommand = new RelayCommand(ShowMemoMe);
            setContainerCommand = new RelayCommand(SetContainer);
            changeOutDateCommand = new RelayCommand(ChangeOutDate);
            orderCommand = new RelayCommand(OrderMe);
            payCommand = new RelayCommand(PayMe);
            showCommand = new RelayCommand(ShowMe);
            checkCommand = new RelayCommand(SetCheckbox_Click);
        }

        private void SetCheckbox_Click()
        {
            if (checkbox_click != null)
            {
                checkbox_click(this);
            }
        }

        public void SetCheckbox_ClickAction(Action<OrderOrderDetailsViewModel> checkbox_click)
        {
            this.checkbox_click = checkbox_click;
        }

        private void ShowMe()
        {
            if (showAction != null)
            {
                showAction(this);
            }
        }

        public void SetShowAction(Action<OrderOrderDetailsViewModel> showAction)
        {
            this.showAction = showAction;
        }

        private void UpdateMe()
        {
            if (updateAction != null)
            {
                updateAction(this);
            }
        }

        public void SetUpdateAction(Action<OrderOrderDetailsViewModel> updateAction)
        {
            this.updateAction = updateAction;
        }

        private void PayMe()
        {
            if (payAction != null)
            {
                payAction(this);
            }
        }

        /// <summary>
        /// Registers the callback for payCommand. SetOrder, SetOutDate and SetContainerNo do the
        /// same for orderCommand, changeOutDateCommand and setContainerCommand.
        /// </summary>
        public void SetPay(Action<OrderOrderDetailsViewModel> payAction)
        {
            this.payAction = payAction;
        }

        private void OrderMe()
        {
            if (orderAction != null)
            {
                orderAction(this);
            }
        }

        public void SetOrder(Action<OrderOrderDetailsViewModel> orderAction)
        {
            this.orderAction = orderAction;
        }

        private void ChangeOutDate()
        {
            if (changetOutDateAction != null)
            {
                changetOutDateAction(this);
            }
        }

        public void SetOutDate(Action<OrderOrderDetailsViewModel> changetOutDateAction)
        {
            this.changetOutDateAction = changetOutDateAction;
        }

        private void SetContainer()
        {
            if (setContainerAction != null)
            {
                setContainerAction(this);
            }
        }

        public void SetContainerNo(Action<OrderOrderDetailsViewModel> setContainerAction)
        {
            this.setContainerAction = setContainerAction;
        }

        private void DeleteMe()
        {
            if (delteAction != null)
            {
                delteAction(this);
            }
        }

        public void SetDeleteAction(Action<OrderOrderDetailsViewModel> delteAction)
        {
            this.delteAction = delteAction;
        }

        /// <summary>
        /// Throws NullReferenceException if no picture callback has been registered; ShowMemoMe
        /// behaves the same for the memo callback.
        /// </summary>
        private void ShowPicterMe()
        {
            showPicture(this);
        }

        public void SetShowPictureAction(Action<OrderOrderDetailsViewModel> showPicture)
        {
            this.showPicture = showPicture;
        }

        private void ShowMemoMe()
        {
            showMemo(this);
        }

        public void SetShowMemoAction(Action<OrderOrderDetailsViewModel> showMemo)
        {
            this.showMemo = showMemo;
        }

        /// <summary>
        /// Replacing the order raises Order; edits made inside the value object are not announced
        /// here.
        /// </summary>
        public OrderOrderDetailsVO Order
        {
            get { return order; }
            set
            {
                order = value;
                RaisePropertyChanged(() => Order);
            }
        }

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }

        public bool? IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }

        /// <summary>
        /// Only stored and published here; nothing in this class assigns it.
        /// </summary>
        public int? ReceiptNo
        {
            get { return receiptNo; }
            set
            {
                receiptNo = value;
                RaisePropertyChanged(() => ReceiptNo);
            }
        }
    }
}

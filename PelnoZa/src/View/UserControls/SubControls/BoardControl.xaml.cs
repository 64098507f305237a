/*
 * Shows a paged notice list inside a WPF user control. A nested observable object holds three
 * mutually exclusive board selection flags and is bound to BoardGrid. Selecting the notice board,
 * or calling Init, runs GetNotice, which fetches the total count, rebuilds a block of up to ten
 * page toggle buttons starting at page 1, and loads that page's rows from BoardManager. The page
 * number, page count, total count and checked button are fields shared by the index builder, the
 * page mover and the arrow handlers, so each list load must come after the call that sets
 * noticePageNo. Picking a row swaps the list for a detail view bound to that row, and a back
 * button swaps it back.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PelnoZa.Management;
using PelnoZa.VO;

namespace PelnoZa.View.UserControls.SubControls
{
    public partial class BoardControl : UserControl, ICustomUserControl
    {
        private enum BoardType { NOTICE, COMMUNITY, SITE }
        /// <summary>
        /// Bindable holder for which board is selected; each setter keeps the three flags exclusive
        /// and fires the matching registered callback when its flag turns on.
        /// </summary>
        public class NoticeMetaInfo : ObservableObject
        {
            private bool isNoticeSelected;
            private bool isCommunitySelected;
            private bool isSiteSelected;

            public bool IsNoticeSelected 
            {
                get { return isNoticeSelected; }
                set
                {
                    // A request to clear this flag is ignored when neither other flag is set, so
                    // one board always stays selected and a toggle cannot be unchecked into an
                    // empty state.
                    if (!IsCommunitySelected && !IsSiteSelected && value == false)
                    {
                        return;
                    }

                    // The field is stored before the other flags are cleared so that their
                    // setters' guards see this flag as set and allow them to turn off.
                    isNoticeSelected = value;

                    if (value == true)
                    {
                        IsCommunitySelected = false;
                        IsSiteSelected = false;
                        NoticeSelected();
                    }

                    RaisePropertyChanged(() => IsNoticeSelected);
                }
            }

            public bool IsCommunitySelected 
            {
                get { return isCommunitySelected; }
                set
                {

                    if (!IsNoticeSelected && !IsSiteSelected && value == false)
                    {
                        return;
                    }

                    isCommunitySelected = value;

                    if (value == true) 
                    {
                        IsNoticeSelected = false;
                        IsSiteSelected = false;
                        CommunitySelected();
                    }

                    RaisePropertyChanged(() => IsCommunitySelected);
                }
            }

            public bool IsSiteSelected
            {
                get { return isSiteSelected; }
                set
                {
                    if (!IsNoticeSelected && !IsCommunitySelected && value == false)
                    {
                        return;
                    }

                    isSiteSelected = value;

                    if (value == true)
                    {
                        IsNoticeSelected = false;
                        IsCommunitySelected = false;
                        SiteSelected();
                    }

                    RaisePropertyChanged(() => IsSiteSelected);
                }
            }

            private Action noticetSelectedAction;
            /// <summary>
            /// Registers the callback run when the notice flag turns on; until it is set, turning
            /// the flag on runs nothing.
            /// </summary>
            public void SetNoticeSelected(Action action)
            {
                noticetSelectedAction = action;
            }

            private void NoticeSelected()
            {
                if (noticetSelectedAction != null)
                {
                    noticetSelectedAction();
                }
            }

            private Action communitySelectedAction;
            public void SetCommunitySelected(Action action)
            {
                communitySelectedAction = action;
            }
            private void CommunitySelected()
            {
                if (communitySelectedAction != null)
                {
                    communitySelectedAction();
                }
            }

            private Action sitetSelectedAction;
            public void SetSiteSelected(Action action)
            {
                sitetSelectedAction = action;
            }
            private void SiteSelected()
            {
                if (sitetSelectedAction != null)
                {
                    sitetSelectedAction();
                }
            }

        }

        private NoticeMetaInfo metaInfo;

        /// <summary>
        /// The flags are set before the callbacks are registered, so the initial notice selection
        /// loads nothing; the first load comes from Init.
        /// </summary>
        public BoardControl()
        {
            InitializeComponent();

            metaInfo = new NoticeMetaInfo();
            metaInfo.IsNoticeSelected = true;
            metaInfo.IsCommunitySelected = false;
            metaInfo.IsSiteSelected = false;

            metaInfo.SetNoticeSelected(GetNotice);
            metaInfo.SetCommunitySelected(GetCommunity);
            metaInfo.SetSiteSelected(GetSite);

            BoardGrid.DataContext = metaInfo;
        }

        /// <summary>
        /// Shows the control; PrevMenuJob collapses it again.
        /// </summary>
        public void MenuJob()
        {
            Visibility = System.Windows.Visibility.Visible;
        }

        public void PrevMenuJob()
        {
            Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Loads the notice board's count, page index and first page.
        /// </summary>
        internal void Init()
        {
            GetNotice();
        }

        #region Notice Board
        /// <summary>
        /// PAGE_SIZE is rows per page and INDEX_SIZE is how many page buttons one index block
        /// shows.
        /// </summary>
        public const int PAGE_SIZE = 10;
        public const int INDEX_SIZE = 10;
        int noticeTotalCount;
        int noticePageNo;
        int noticeMaxPageNo;
        
        /// <summary>
        /// The currently checked page button, unchecked when another page is chosen.
        /// </summary>
        ToggleButton prevButton;

        /// <summary>
        /// Order matters: the count must be known before the index computes the page count, and the
        /// index sets noticePageNo before the list query uses it.
        /// </summary>
        private void GetNotice()
        {
            GetNoticeListCount();
            MakeNoticePageIndex(1);
            GetNoticeList();
        }

        /// <summary>
        /// Sets the arrow buttons from the current page and page count.
        /// </summary>
        private void SetNoticeExtraIndexerVisibility()
        {
            // Shown only outside the first block, for example on page 11 or later.
            if (noticePageNo > INDEX_SIZE)
            {
                NoticePre10Button.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                NoticePre10Button.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (noticePageNo > 1)
            {
                NoticePreButton.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                NoticePreButton.Visibility = System.Windows.Visibility.Collapsed;
            }

            if(noticeMaxPageNo - noticePageNo > 0)
            {
                NoticeNextButton.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                NoticeNextButton.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Compares the zero-based blocks of the last and current page; with 23 pages, page 5
            // gives 22/10 - 4/10 = 2, so it is shown, while page 21 gives 2 - 2 = 0, so it is
            // hidden.
            if ((noticeMaxPageNo - 1) / INDEX_SIZE - (noticePageNo - 1) / INDEX_SIZE > 0)
            {
                NoticeNext10Button.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                NoticeNext10Button.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Rebuilds the page buttons for the block beginning at startIndex and makes that page
        /// current.
        /// </summary>
        private void MakeNoticePageIndex(int startIndex)
        {
            // Rounds the page count up: 25 notices give 25/10 = 2 plus 1 for the remainder, so 3
            // pages.
            noticeMaxPageNo = noticeTotalCount / PAGE_SIZE;
            if (noticeTotalCount % PAGE_SIZE > 0)
            {
                noticeMaxPageNo++;
            }

            // With zero notices the page number is left as it was and the loop below creates no
            // buttons.
            if(noticeMaxPageNo > 0)
            {
                noticePageNo = startIndex;
            }

            NoticePageIndexGrid.Children.Clear();
            // Creates at most INDEX_SIZE buttons and stops at the last page; starting at 21 with
            // 23 pages yields buttons 21, 22 and 23.
            for (int i = 0, j = startIndex; j <= noticeMaxPageNo && i < INDEX_SIZE; j++, i++)
            {
                ToggleButton button = new ToggleButton();
                button.Width = 40; button.Height = 40;
                button.Content = string.Format("{0}", j);
                button.Style = this.Resources["PageIndexButton"] as Style;
                // The page number is kept in Tag so that click handling and FindButton can read it
                // back.
                button.Tag = j;
                if (j == startIndex)
                {
                    button.IsChecked = true;
                    prevButton = button;
                }

                button.Click += 
                    new System.Windows.RoutedEventHandler(PageIndicator_Click);
                NoticePageIndexGrid.Children.Add(button);
            }

            SetNoticeExtraIndexerVisibility();
        }

        /// <summary>
        /// Makes the page held in the button's Tag current, moves the check mark to it, and reloads
        /// the list and arrows.
        /// </summary>
        private void MoveNoticePage(ToggleButton selectedButton)
        {
            int pageNo = (int)selectedButton.Tag;

            // A ToggleButton flips IsChecked before Click fires, so clicking the current page
            // unchecks it; it is re-checked here and nothing is reloaded.
            if (noticePageNo == pageNo)
            {
                if (selectedButton.IsChecked == false)
                {
                    selectedButton.IsChecked = true;
                }
                return;
            }

            prevButton.IsChecked = false;
            if (selectedButton.IsChecked == false)
            {
                selectedButton.IsChecked = true;
            }

            prevButton = selectedButton;

            noticePageNo = pageNo;

            GetNoticeList();
            SetNoticeExtraIndexerVisibility();
        }

        private void PageIndicator_Click(object sender, RoutedEventArgs e)
        {
            MoveNoticePage(sender as ToggleButton);
        }

        private void GetNoticeListCount()
        {
            noticeTotalCount = BoardManager.Instance.GetNoticeListCount();
        }

        /// <summary>
        /// Asks for one-based rows (page-1)*10+1 through page*10, so page 3 requests rows 21 to 30.
        /// </summary>
        private void GetNoticeList()
        {
            List<BoardVO> noticeList =
            BoardManager.Instance.GetNoticeList(((noticePageNo - 1) * PAGE_SIZE) + 1, (noticePageNo * PAGE_SIZE));


            if (noticeList != null)
            {
                for (int i = 0; i < noticeList.Count; i++)
                {
                    // Reverses the numbering against the total: with 25 notices, row 1 is shown as
                    // 25 and row 25 as 1.
                    noticeList[i].rowNum = noticeTotalCount - noticeList[i].rowNum + 1;
                }
            }

            // A null result leaves the list empty.
            NoticeList.ItemsSource = noticeList;
        }
        #endregion

        #region Community Board
        int communityPageNo = 1;
        private void GetCommunity()
        {
        }

        private void GetCommunityList()
        {
        }

        #endregion Community Board

        #region Site Board
        int sitePageNo = 1;
        private void GetSite()
        {
        }
        private void GetSiteList()
        {
        }
        #endregion

        #region indexer process
        /// <summary>
        /// Returns the button in the panel whose Tag equals indexNo, or null when that page is not
        /// in the current block.
        /// </summary>
        private ToggleButton FindButton(int indexNo, StackPanel panel)
        {
            foreach (ToggleButton item in panel.Children)
            {
                if(item == null)
                {
                    continue;
                }

                if (indexNo == (int)item.Tag)
                {
                    return item;
                }
            }

            return null;
        }

        private void MoveMorePrev()
        {
            // Steps to the previous block's first page: from page 15, (14/10 - 1) * 10 + 1 = 1.
            MakeNoticePageIndex(((noticePageNo - 1) / 10 - 1) * 10 + 1);
            GetNoticeList();
        }

        private void MoveMoreNext()
        {
            // Steps to the next block's first page: from page 15, (14/10 + 1) * 10 + 1 = 21.
            MakeNoticePageIndex(((noticePageNo - 1) / 10 + 1) * 10 + 1);
            GetNoticeList();
        }

        private void NoticePre10_Click(object sender, RoutedEventArgs e)
        {
            MoveMorePrev();
        }

        private void NoticeNext10_Click(object sender, RoutedEventArgs e)
        {
            MoveMoreNext();
        }

        /// <summary>
        /// Within a block this moves one page back; from the first page of a block it moves to the
        /// previous block, which MakeNoticePageIndex opens at its first page, so page 11 goes to
        /// page 1, not 10.
        /// </summary>
        private void NoticePre_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton moveButton = FindButton(noticePageNo - 1, NoticePageIndexGrid);
            if(moveButton != null)
            {
                MoveNoticePage(moveButton);
            }
            else
            {
                MoveMorePrev();
            }
        }

        /// <summary>
        /// Within a block this moves one page forward; from the block's last button it moves to the
        /// next block's first page.
        /// </summary>
        private void NoticeNext_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton moveButton = FindButton(noticePageNo + 1, NoticePageIndexGrid);
            if (moveButton != null)
            {
                MoveNoticePage(moveButton);
            }
            else
            {
                MoveMoreNext();
            }
        }


        private void CommunityPre10_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CommunityPre_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CommunityNext10_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CommunityNext_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SitePre10_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SitePre_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SiteNext10_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SiteNext_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion indexer process

        private void NoticeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection in GotoListButton_Click raises this event again with no item;
            // the null check keeps the detail view closed then.
            if(NoticeList.SelectedItem != null)
            {
                // The detail grid binds directly to the selected row object.
                NoticeContentGrid.DataContext = NoticeList.SelectedItem;
                NoticeGrid.Visibility = System.Windows.Visibility.Collapsed;
                NoticeContentGrid.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void GotoListButton_Click(object sender, RoutedEventArgs e)
        {
            NoticeGrid.Visibility = System.Windows.Visibility.Visible;
            NoticeContentGrid.Visibility = System.Windows.Visibility.Collapsed;

            NoticeContentGrid.DataContext = null;
            // Clearing the selection lets the same notice be opened again.
            NoticeList.SelectedItem = null;
        }
    }
}

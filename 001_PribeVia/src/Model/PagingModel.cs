/*
 * Bindable state for a paging bar: panel visibility, enabled flags for the left and right arrows,
 * the two numeric labels, and automation IDs for the arrows and labels. Every setter stores the
 * value and then notifies under its literal property name without comparing it to the old value.
 */
using HeadSetupProUI.ViewModel;
using System.Windows;

namespace HeadSetupProUI.Model
{
    public class Paging : ViewModelBase
    {
        #region Model Properties
        /// <summary>
        /// Hidden, not Collapsed, is the default: WPF keeps layout space for a Hidden element, so
        /// the bar's area stays reserved while it is not shown.
        /// </summary>
        Visibility pageStackPanelVisible = Visibility.Hidden;
        /// <summary>
        /// Both arrows start enabled and nothing in this class disables them; the flags change only
        /// when a caller assigns them.
        /// </summary>
        bool isLeftArrowEnabled = true;
        /// <summary>
        /// The labels are doubles and stay 0 until assigned, so a label read before the first page
        /// count is set yields 0.
        /// </summary>
        double leftLabel;
        bool isRightArrowEnabled = true;
        double rightLabel;
        string leftarrowAutoID;
        string rightarrowAutoID;
        string leftLabelAutoID;
        string rightLabelAutoID;
        public Visibility PageStackPanelVisible
        {
            get { return pageStackPanelVisible; }
            set
            {
                pageStackPanelVisible = value;
                OnPropertyChanged("PageStackPanelVisible");
            }
        }

        public bool IsLeftArrowEnabled
        {
            get { return isLeftArrowEnabled; }
            set
            {
                isLeftArrowEnabled = value;
                OnPropertyChanged("IsLeftArrowEnabled");
            }
        }
        /// <summary>
        /// Leftarrow Automation ID
        /// </summary>
        public string LeftarrowAutoID
        {
            get { return leftarrowAutoID; }
            set
            {
                leftarrowAutoID = value;
                OnPropertyChanged("LeftarrowAutoID");
            }
        }
        /// <summary>
        /// Rightlabel automation name
        /// </summary>
        public string RightLabelAutoID
        {
            get { return rightLabelAutoID; }
            set
            {
                rightLabelAutoID = value;
                OnPropertyChanged("RightLabelAutoID");
            }
        }
        /// <summary>
        /// Rightarrow Automation ID
        /// </summary>
        public string RightarrowAutoID
        {
            get { return rightarrowAutoID; }
            set
            {
                rightarrowAutoID = value;
                OnPropertyChanged("RightarrowAutoID");
            }
        }



        /// <summary>
        /// The two arrow flags are independent of each other, so both can be false or both true at
        /// the same time.
        /// </summary>
        public bool IsRightArrowEnabled
        {
            get { return isRightArrowEnabled; }
            set
            {
                isRightArrowEnabled = value;
                OnPropertyChanged("IsRightArrowEnabled");
            }
        }
        /// <summary>
        /// Page count left
        /// </summary>
        public double LeftLabel
        {
            get { return leftLabel; }
            set
            {
                leftLabel = value;
                OnPropertyChanged("LeftLabel");
            }
        }
        /// <summary>
        /// Leftlabel automation name
        /// </summary>
        public string LeftLabelAutoID
        {
            get { return leftLabelAutoID; }
            set
            {
                leftLabelAutoID = value;
                OnPropertyChanged("LeftLabelAutoID");
            }
        }
        /// <summary>
        /// Page count Right
        /// </summary>
        public double RightLabel
        {
            get { return rightLabel; }
            set
            {
                rightLabel = value;
                OnPropertyChanged("RightLabel");
            }
        }
        #endregion
    }
}

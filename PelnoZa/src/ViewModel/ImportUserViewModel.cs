/*
 * Holds one imported user's name, phone number and address, each as a single value plus a list,
 * and raises a change notification on every set. Its delete command hands this instance to a
 * callback that the owner supplies.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace PelnoZa.ViewModel
{
    public class ImportUserViewModel : ObservableObject
    {
        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                this.RaisePropertyChanged(() => this.Name);
            }
        }

        private string mobilePhoneNo;

        public string MobilePhoneNo
        {
            get { return mobilePhoneNo; }
            set
            {
                mobilePhoneNo = value;
                this.RaisePropertyChanged(() => this.MobilePhoneNo);
            }
        }

        /// <summary>
        /// Replacing the list raises a notification, but adding to or removing from the same list
        /// does not, since List&lt;string&gt; has no change events.
        /// </summary>
        private List<string> mobilePhoneNoList;

        public List<string> MobilePhoneNoList
        {
            get { return mobilePhoneNoList; }
            set
            {
                mobilePhoneNoList = value;
                this.RaisePropertyChanged(() => this.MobilePhoneNoList);
            }
        }

        private string address;

        public string Address
        {
            get { return address; }
            set
            {
                address = value;
                this.RaisePropertyChanged(() => this.Address);
            }
        }

        private List<string> addressList;

        public List<string> AddressList
        {
            get { return addressList; }
            set
            {
                addressList = value;
                this.RaisePropertyChanged(() => this.AddressList);
            }
        }

        public ICommand DeleteApartCommand { get; set; }

        public ImportUserViewModel()
        {
            DeleteApartCommand = new RelayCommand(DeleteUser);
        }

        /// <summary>
        /// Must be assigned before the delete command runs, or Invoke throws
        /// NullReferenceException. Passing this tells the callback which item asked to be deleted.
        /// </summary>
        public Action<ImportUserViewModel> DeleteUserAction;
        private void DeleteUser()
        {
            DeleteUserAction.Invoke(this);
        }
    }
}

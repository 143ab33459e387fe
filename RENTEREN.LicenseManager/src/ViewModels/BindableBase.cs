/*
 * Supplies SetProperty, which assigns a backing field and raises change notification only when
 * Object.Equals reports a different value, and returns whether anything changed.
 */
using System;
using System.Runtime.CompilerServices;

using JaldeMex.BrandIdentity.Common;

namespace RENTEREN.LicenseManager.ViewModels
{
    internal abstract class BindableBase : ViewModelBase
    {
        protected Boolean SetProperty<T>(ref T target, T value, [CallerMemberName] String propertyName = null)
        {
            Boolean set = false;
            if (Object.Equals(target, value) == false)
            {
                target = value;
                this.RaisePropertyChanged(propertyName);
                set = true;
            }
            return set;
        }
    }
}

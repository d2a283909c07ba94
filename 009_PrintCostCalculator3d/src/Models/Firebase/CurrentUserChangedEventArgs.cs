/*
 * Event arguments for a change of current user: a Firebase user credential plus a logged-in flag,
 * which ToString renders as JSON.
 */
using TelmeNia.Shared.Core.Enums;
using Firebase.Auth;
using Newtonsoft.Json;
using System;

namespace PrintCostCalculator3d.Models.Firebase
{
    public class CurrentUserChangedEventArgs : EventArgs
    {
        public UserCredential User { get; set; }
        public bool LoggedIn { get; set; }
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

}

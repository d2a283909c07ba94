/*
 * Messenger message carrying the changed license, as an ILicenseInfo, to recipients through its
 * Value property.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using TelmeNia.Shared.Core.Licensing.Interfaces;

namespace PrintCostCalculator3d.Models.Messages
{
    public class LicenseChangedMessage : ValueChangedMessage<ILicenseInfo>
    {
        public LicenseChangedMessage(ILicenseInfo license) : base(license)
        {
        }
    }
}

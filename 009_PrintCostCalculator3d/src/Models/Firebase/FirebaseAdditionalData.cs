/*
 * Holds an id and a text value, both empty by default, whose changes notify bound views.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace PrintCostCalculator3d.Models.Firebase
{
    public partial class FirebaseAdditionalData : ObservableObject
    {
        #region Properties
        /// <summary>
        /// The toolkit's source generator supplies each partial property's body, which raises
        /// change notifications on set.
        /// </summary>
        [ObservableProperty]
        public partial string Id { get; set; } = string.Empty;

        [ObservableProperty]
        public partial string SomeTextProperty { get; set; } = string.Empty;

        #endregion
    }
}

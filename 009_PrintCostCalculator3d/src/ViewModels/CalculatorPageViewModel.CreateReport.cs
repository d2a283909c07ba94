/*
 * Saves a calculation the user passes in, either as an encrypted calculation file or as a PDF
 * report. The method shows a busy state and asks the user for a format with an action sheet. For
 * the calculation format it serializes, encrypts and writes the bytes through the file saver. For
 * the PDF format it sets the export type and passes the calculation, settings and chart to
 * PdfHandler. Failures are logged and the busy state is always cleared.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Interfaces;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Exporter;
using PrintCostCalculator3d.Models.Syncfusion;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Services;
using PrintCostCalculator3d.Views;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels
{
	public partial class CalculatorPageViewModel : AppViewModel, IQueryAttributable
	{
		#region Methods
		public async Task CreateReportAsync(object parameter)
		{
			try
			{
				await SetBusyAsync(true, Dispatcher).ConfigureAwait(false);
				// Any other parameter type only toggles the busy state.
				if (parameter is Calculation3dEnhanced calculation)
				{
					// Used only for PDF names: a calculation named "Vase" gives
					// "<CalculationReport>_Vase.pdf", while the encrypted file is "Vase.3dcn".
					string name = $"{Strings.CalculationReport}_{calculation.Name}";

					// The null-conditional assignment skips the timestamp when ExporterSettings is
					// null.
					ExporterSettings?.Date = DateTime.Now;
					string action = await TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.DisplayActionSheetAsync(Strings.Save, Strings.Cancel, null, [Strings.Calculation, Strings.AsPdf]);
					if (action == Strings.Calculation)
					{
						string? json = calculation.ToSettingsString();
						// A null settings string saves nothing and shows no dialog.
						if (json is not null)
						{
							// The ciphertext comes back as Base64 and is decoded to raw bytes, so
							// the file holds binary data rather than text.
							string encrypedText = EncryptionManager.EncryptStringToBase64String(json, EncryptionManager.GetSaltFromHexString(Models.Encryption.EncryptionHashManager.Hash()));
							using MemoryStream fileStream = new(EncryptionManager.GetBytesFromBase64Key(encrypedText));
							FileSaverResult result = await FileSaver.Default.SaveAsync(calculation.Name + ".3dcn", fileStream, CancellationToken.None);
							// The file opens only when saving succeeded and the user picks the
							// open-file button.
							if (result.IsSuccessful && await TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogExportToFileSucceededHeadline,
								string.Format(Strings.DialogExportToFileSucceededForamtedContent, result.FilePath), Strings.OpenFile, Strings.OK))
							{
								await Microsoft.Maui.ApplicationModel.Launcher.Default.OpenAsync(new Microsoft.Maui.ApplicationModel.OpenFileRequest { File = new Microsoft.Maui.Storage.ReadOnlyFile(result.FilePath) });
							}
						}
					}
					else if (action == Strings.AsPdf)
					{
						ExporterSettings?.Type = PdfExportType.Default;
						await PdfHandler.ExportToPdfAsync(calculation, name + ".pdf", ExporterSettings, chart).ConfigureAwait(false);
					}
					else if (action == Strings.AsPdfCustomer)
					{
						ExporterSettings?.Type = PdfExportType.Customer;
						await PdfHandler.ExportToPdfAsync(calculation, name + ".pdf", ExporterSettings, chart).ConfigureAwait(false);
					}
					else if (action == Strings.AsExcel)
					{
						ExporterSettings?.Type = PdfExportType.Customer;
					}
				}
			}
			catch (Exception exc)
			{
				EventManager.Instance.LogError(exc);
			}
			finally
			{
				// Runs after exceptions or a cancelled save too, so the page never stays busy.
				await SetBusyAsync(false, Dispatcher).ConfigureAwait(false);
			}
		}
		#endregion
	}
}

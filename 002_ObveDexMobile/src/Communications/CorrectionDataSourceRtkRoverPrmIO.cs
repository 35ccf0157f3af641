/*
 * Rover variant that keeps the shared settings under Settings\RtkRoverCommunication.
 */
namespace ObveDex.Mobile.Communications
{
	public class CorrectionDataSourceRtkRoverPrmIO : BaseCorrectionDataSourceRtkPrmIO
	{
		public CorrectionDataSourceRtkRoverPrmIO()
		{ 
			RegKeyNameBaseRov = @"Settings\RtkRoverCommunication"; 
		}
	}
}

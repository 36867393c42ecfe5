/*
 * Checks that a close request reaching a showing progress form through Form only marks it aborting
 * and leaves it visible, while its own Close hides it.
 */
using System.Windows.Forms;
using AssAccDriveCS;
using Xunit;

public class ProgressFormTests
{
	[Fact]
	public void CloseRequestWhileShowingAbortsAndCloseCloses()
	{
		ProgressForm progress = new ProgressForm();
		progress.ProgressMax = 10;
		progress.ProgressMin = 0;
		progress.ProgressStep = 1;
		progress.ProgressValue = 0;
		progress.Show();
		progress.PerformStep();
		Assert.True(progress.IsShowing);

		((Form)progress).Close();
		Assert.True(progress.IsAborting);
		Assert.True(progress.Visible);

		// This is ProgressForm's own Close, not the Form one called through the cast.
		progress.Close();
		Assert.False(progress.IsShowing);
		Assert.False(progress.Visible);
	}
}

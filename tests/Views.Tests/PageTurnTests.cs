namespace Views.Tests {
	using System;
	using QuaneniaSoftware.Windows.Controls.Views.Primitives;
	using Xunit;

	public class PageTurnTests {

		// The page turn normalizes the mask angle to -pi..pi; a full turn is 2 pi, so 1.5 pi is -0.5 pi.
		[Fact]
		public void NormalizeRadiansStepsByFullTurn() {
			Assert.Equal(-0.5 * Math.PI, (1.5 * Math.PI).NormalizeRadians(), 12);
			Assert.Equal(0.5 * Math.PI, (-1.5 * Math.PI).NormalizeRadians(), 12);
		}
	}
}

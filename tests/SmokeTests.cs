using Xunit;
public class SmokeTests { [Fact] public void Builds() => Assert.Equal(System.Drawing.Color.Black, System.Drawing.Coloring.GetReadableForeColor(System.Drawing.Color.White)); }

using System;
using System.Windows.Forms;
using FilterSpace;
using FilterTemplate;
using Xunit;

public unsafe class SettingsFormTests
{
    static bool ShowAndClose(filtersettings* fs, bool apply)
    {
        using (SettingsForm form = new SettingsForm(fs))
        {
            form.Shown += (s, e) =>
            {
                if (apply) ((Button)form.Controls["ButtonApply"]).PerformClick();
                else form.Close();
            };
            form.ShowDialog();
            return form.FilterCancelled;
        }
    }

    [Fact]
    public void DialogSeedsWritesBackAndReportsCancel()
    {
        filtersettings fs = new filtersettings { iterations = 0 };
        using (SettingsForm form = new SettingsForm(&fs))
        {
            HScrollBar bar = (HScrollBar)form.Controls["HScrollBarIterations"];
            Label label = (Label)form.Controls["LabelIterations"];
            Assert.Equal(0, bar.Value);
            Assert.Equal("Aktuális beállítás: Skeleton létrehozása", label.Text);

            bar.Value = 12;
            typeof(SettingsForm).GetMethod("HScrollBarIterations_Scroll", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(form, new object[] { null, null });
            Assert.Equal(12, fs.iterations);
            Assert.Equal("Aktuális beállítás: Vékonyítás (max. 12 iteráció)", label.Text);
        }

        fs.iterations = 40;
        Assert.False(ShowAndClose(&fs, true));
        Assert.True(ShowAndClose(&fs, false));
        Assert.Equal(40, fs.iterations);

        filtersettings* outside = &fs;
        fs.iterations = 41;
        Assert.ThrowsAny<ArgumentException>(() => new SettingsForm(outside));
    }
}

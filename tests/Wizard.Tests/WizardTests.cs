using NAV_MODE = NavigationMode;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TorbeRo.Wizard;
using Xunit;

/// <summary>
/// The wizard as the console builds one: a form derived from BaseWizardForm, steps derived from
/// WizardStep added with AddStep, opened with ShowWizard (under Xvfb).
/// </summary>
public class WizardTests
{
    class WizardForm : BaseWizardForm { }

    class Step : WizardStep
    {
        public Step(string name)
        {
            Name = Title = name;
            Description = name;
            ShowLeftPanel = true;
            Controls.Add(new TextBox { Name = name, Text = name });
        }

        public bool Valid = true;
        public override bool IsValid => Valid;
        public void SetValid(bool valid) { Valid = valid; OnChanged(); }
    }

    [Fact]
    public void MovesNextAndBackSkipsHiddenStepAndFinishesWithOk()
    {
        var form = new WizardForm { UseNavigation = true, ShowExitMessage = false };
        form.AddStep(new WelcomeStep { Title = "welcome" });
        form.AddStep(new Step("source"));
        form.AddStep(new Step("hidden") { ShowStep = false });
        form.AddStep(new Step("summary"));

        var seen = new List<string>();
        // Each entry is the step title, then "<" while Back is enabled, then ":" and the Next
        // button text, for example "source<:strNext".
        void Record() => seen.Add(form.CurrentStep.Title + (form.btnBack.Enabled ? "<" : "") + ":" + form.btnNext.Text);
        // BeginInvoke from Shown runs the clicks on the wizard's own message loop once it is
        // visible, because ShowWizard does not return until the wizard closes.
        form.Shown += (s, e) => form.BeginInvoke((MethodInvoker)(() =>
        {
            Record();
            form.btnNext.PerformClick(); Record();
            form.btnNext.PerformClick(); Record();
            form.btnBack.PerformClick(); Record();
            form.btnNext.PerformClick(); Record();
            // Clicking Next on the last step finishes the wizard, which gives the OK result.
            form.btnNext.PerformClick();
        }));
        // Closes whatever is left open (an error box, the wizard), so a fault fails the test instead of hanging it.
        var watchdog = new Timer { Interval = 5000 };
        var leftOpen = 0;
        watchdog.Tick += (s, e) => { foreach (var open in Application.OpenForms.Cast<Form>().ToList()) { leftOpen++; open.Close(); } };
        watchdog.Start();

        var result = form.ShowWizard(null);
        watchdog.Stop();

        // The hidden step is skipped going forward and back. Next reads strFinish only on the last
        // shown step.
        Assert.Equal(new[] { "welcome:strNext", "source<:strNext", "summary<:strFinish", "source<:strNext", "summary<:strFinish" }, seen);
        Assert.Equal(DialogResult.OK, result);
        // Zero means the watchdog never had to close anything, so the wizard closed by itself.
        Assert.Equal(0, leftOpen);
    }

    [Fact]
    public void StepVetoKeepsTheWizardOnIt()
    {
        using var form = new WizardForm();
        var first = new Step("first");
        form.AddStep(first);
        form.AddStep(new Step("second"));
        form.GoToStep(first);
        // A handler that sets Cancel vetoes leaving the step, so GoNext must keep the current
        // step.
        first.AddCloseFromNextHandler(e => e.Cancel = true);

        form.GoNext();

        Assert.Same(first, form.CurrentStep);
    }

    [Fact]
    public void StepTurningInvalidMakesLaterStepsUnavailable()
    {
        using var form = new WizardForm { UseNavigation = true };
        var first = new Step("first");
        var second = new Step("second");
        var third = new Step("third");
        form.AddStep(first);
        form.AddStep(second);
        form.AddStep(third);
        form.GoToStep(first);
        Assert.Equal(NAV_MODE.AVAILABLE, third.NavigationMode);

        // SetValid raises OnChanged so the wizard re-evaluates navigation. The invalid step stays
        // reachable, but every step after it becomes unavailable.
        second.SetValid(false);

        Assert.Equal(NAV_MODE.AVAILABLE, second.NavigationMode);
        Assert.Equal(NAV_MODE.UNAVAILABLE, third.NavigationMode);
    }
}

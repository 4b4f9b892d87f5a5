/*
 * Tests of helpers that sit beside the game: the analytics builder, the collection and
 * device-group tools, moving a transform by coroutine, EventButton and ModalWindow. The analytics
 * fact needs Program.Start for the shared event values and reads both the recorded events and the
 * console text that GameTest captures. The remaining facts build their objects by hand, with no
 * app start, and advance time only through Program.Frames or Run.
 */
using System.Collections.Generic;
using Example;
using MibeRix.Analytic;
using MibeRix.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class HelperTests : GameTest
    {
        [Fact]
        public void AnAnalyticBuildersOwnValuesOverrideTheSharedOnesAndTestListsThem()
        {
            Program.Start();
            // SetInt takes a function that computes the value, here giving 7; "level" is set on
            // the builder itself so that it overrides any shared value with that key.
            var builder = new AnalyticBuilder("custom").SetString("level", "bonus").SetInt("coins", () => 7);

            // Send records the event that LastEvent reads, and Test prints each key and value into
            // the captured Output.
            builder.Send();
            builder.Test();

            var values = LastEvent("custom");
            Assert.Equal("bonus", values["level"]);
            Assert.Equal(7, values["coins"]);
            // This key is absent from the builder, so it can only come from the values shared by
            // every event.
            Assert.True(values.ContainsKey("launch_count_daily"));
            Assert.Contains("Event: custom", Output.ToString());
            Assert.Contains("Key:[coins] Value:[7]", Output.ToString());
        }

        [Fact]
        public void ToolsPickAnItemGroupTheDeviceAndMoveATransform()
        {
            var items = new List<int> { 4, 5, 6 };
            // The Random extension works on both lists and arrays and returns one of their items.
            Assert.Contains(items.Random(), items);
            Assert.Contains(items.ToArray().Random(), items);
            // The group for a count of 7 lies in 0 to 6 and stays the same on a second call.
            int group = MibeRix.Tools.Tools.GetGroup(7);
            Assert.InRange(group, 0, 6);
            Assert.Equal(group, MibeRix.Tools.Tools.GetGroup(7));

            // The EventButton serves only as a MonoBehaviour that can run the coroutine.
            var mover = new GameObject("Mover").AddComponent<EventButton>();
            bool done = false;
            mover.StartCoroutine(mover.transform.ToPosition(new Vector3(2, 4), 0.1f, () => done = true));
            Program.Frames(3);
            // After 3 frames the transform is partway along, strictly between its start and the
            // target x of 2; 5 more frames finish the move, run the callback and leave the
            // position exactly at the target.
            Assert.InRange(mover.transform.position.x, 0.1f, 1.9f);
            Program.Frames(5);
            Assert.True(done);
            Assert.Equal(new Vector3(2, 4), mover.transform.position);
        }

        [Fact]
        public void AnEventButtonReportsPressThenRelease()
        {
            var pad = new GameObject("Pad").AddComponent<EventButton>();
            var seen = new List<string>();
            pad.OnDown += () => seen.Add("down");
            pad.OnUp += () => seen.Add("up");

            // One click delivers the press and then the release, so OnDown fires before OnUp.
            Run("click Pad");

            Assert.Equal(new[] { "down", "up" }, seen);
        }

        [Fact]
        public void AModalWindowsButtonsRunTheirCallbacksAndCloseOnlyWhenAutoClose()
        {
            var modal = new GameObject("Dialog").AddComponent<ModalWindow>();
            modal.text = new GameObject("Text").AddComponent<TextMeshProUGUI>();
            var buttons = new List<Button>();
            // Each button gets a child label named after it; GetComponentInChildren later reads
            // that label back.
            foreach (var name in new[] { "Yes", "No", "Cancel", "Close" })
            {
                var button = new GameObject(name).AddComponent<Button>();
                button.transform.parent = modal.transform;
                var label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
                label.transform.parent = button.transform;
                label.text = name;
                buttons.Add(button);
            }
            (modal.yesBtn, modal.noBtn, modal.cancelBtn, modal.closeBtn) = (buttons[0], buttons[1], buttons[2], buttons[3]);
            var calls = new List<string>();
            // With IsAutoClose off, every click runs its callbacks while the window stays open.
            modal.SetParams(ParamsSignal.Build(new ModalWindow.Params
            {
                Text = "Sure?", TextNo = "Nope", IsAutoClose = false,
                ActionNo = () => calls.Add("ActionNo"), OnNo = () => calls.Add("OnNo"), OnYes = () => calls.Add("OnYes"),
                OnCancel = () => calls.Add("OnCancel"), OnClose = () => calls.Add("OnClose"), OnCloseWidow = () => calls.Add("closed")
            }));

            Run("click No", "click Yes", "click Cancel", "click Close", "frames 1");
            // A No click runs ActionNo and then OnNo; OnCloseWidow does not fire while auto close
            // is off.
            Assert.Equal(new[] { "ActionNo", "OnNo", "OnYes", "OnCancel", "OnClose" }, calls);
            Assert.Equal("Sure?", modal.text.text);
            // Yes keeps its own label, while No takes TextNo from the params.
            Assert.Equal(new[] { "Yes", "Nope" }, System.Array.ConvertAll(new[] { buttons[0], buttons[1] }, b => b.GetComponentInChildren<TextMeshProUGUI>().text));
            // Uses Object's == override, so once the window is destroyed it compares equal to
            // null.
            Assert.True(modal != null);

            // Auto close is switched on directly in the live params, so the next Yes both runs
            // OnYes and destroys the window.
            modal.@params.IsAutoClose = true;
            Run("click Yes", "frames 1");
            Assert.True(modal == null);
            // The close callback runs after the other callbacks, so its entry is last in the list.
            Assert.Equal("closed", calls[^1]);
        }
    }
}

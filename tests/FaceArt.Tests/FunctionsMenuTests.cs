/*
 * Checks the functions menu: each group's list, a pro-only function chosen by a user who has not
 * paid, and the quick menu. OpenMenu opens a small generated photo from the library, opens the
 * menu and waits a fixed 1500 ms. MenuTaps turns intentions into taps. Group hits one of five
 * equal slots on the switch, and Choose steps the slider one neighbour at a time until the wanted
 * index is centred. Chosen reads the menu's static selection by reflection, and TapSelected taps
 * the centred item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using SharedClasses;
using XnaUI;
using Xunit;

namespace FaceArt.Tests
{
    public class FunctionsMenuTests
    {
        static App OpenMenu(out FunctionsMenuComp menu)
        {
            var app = new App(App.Photo(64, 48, (x, y) => new Color(x * 4, y * 5, 90)));
            app.OpenPhotoFromLibrary();
            menu = app.OpenFunctionsMenu();
            Thread.Sleep(1500);
            return app;
        }

        [Fact]
        public void Switch_ShowsEachGroupsFunctions()
        {
            using var app = OpenMenu(out var menu);
            var slider = App.Field<UIListView_TextureList_ModMenu>(menu, "SliderMenu");
            // Group g's first function and its count, in the switch's order; the quick menu test
            // expects the same counts.
            string[] first = { "Stretch", "Mozaic", "Vibrance", "Signature", "Blender" };
            int[] counts = { 9, 12, 12, 14, 10 };
            for (int g = 0; g < 5; g++)
            {
                MenuTaps.Group(app, menu, g);
                // Both the count and the localized first name must match, so a list still showing
                // the previous group does not pass.
                app.WaitFor(() => App.Field<List<string>>(slider, "LstTexts").Count == counts[g]
                    && App.Field<List<string>>(slider, "LstTexts")[0] == Strings.GetString(first[g]), "group " + g);
            }
        }

        [Fact]
        public void ProFunction_ForAnUnpaidUser_OpensTheDialog_AndBuyLeavesTheUserNotPro()
        {
            // isPro is private and static, so it is cleared by reflection before the app opens; as
            // a static it would otherwise carry its value from test to test.
            typeof(PlatformSpec).GetField("isPro", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            using var app = OpenMenu(out var menu);
            // Group 0, index 3, which the next line expects to be Perspective.
            MenuTaps.Choose(app, menu, 0, 3);
            Assert.Equal("Perspective", app.Run(() => MenuTaps.Chosen(menu)));
            MenuTaps.TapSelected(app, menu);
            app.WaitFor(() => App.Field<UIButtonView>(menu, "BtnInAppBuy") != null, "the pro dialog");

            bool answered = false;
            // The handler is added on the game's thread and only raises a flag for the wait below.
            app.Run(() => app.Game.InAppResult += (s, e) => answered = true);
            app.Tap(App.Field<UIButtonView>(menu, "BtnInAppBuy"));
            app.WaitFor(() => answered, "the store's answer");

            Assert.False(app.Run(() => PlatformSpec.IsPro));
            Assert.False(app.Run(() => App.Field<UIPromoComp>(menu, "uIInAppDialog").IsDisposing));
            // After the store answers, the user is still not pro, the dialog stays open and the
            // same menu is still current.
            Assert.Same(menu, app.Component<FunctionsMenuComp>());

            // The dialog is drawn where ReSize puts it; centred, a shorter one moves down into its rectangle.
            App.Near(Color.White, app.DrawnAfterReSize(App.Field<UIPromoComp>(menu, "uIInAppDialog")), 2);
            Rectanglef centred = app.Run(() =>
            {
                var dialog = new UIPromoComp(app.Game, new Rectanglef(20, 100, 320, 500)) { AlignmentMode = AlignmentModes.Center, FullText = "1234567890" };
                app.Game.Components.Add(dialog);
                dialog.Initialize();
                return dialog.GetRectf();
            });
            // The rectangle's centre is 100 + 500 / 2 = 350; the shorter dialog must keep that
            // centre.
            Assert.True(centred.Height < 500);
            Assert.Equal(350, centred.Y + centred.Height / 2, 1f);
        }

        [Fact]
        public void QuickMenu_ShowsEveryGroup_AndCloseShutsOnlyTheQuickMenu()
        {
            using var app = OpenMenu(out var menu);
            app.Tap(App.Field<UIButtonView>(menu, "BtnQuickMenu"));
            var columns = App.Field<List<UIButtonListModMenu>>(menu, "LstQuickMenu");
            app.WaitFor(() => columns.Count == 5 && App.Field<bool>(menu, "IsQuickMenuActive"), "the quick menu");
            // Each column's titles match the group counts of Switch_ShowsEachGroupsFunctions.
            Assert.Equal(new[] { 9, 12, 12, 14, 10 }, app.Run(() => columns.Select(c => App.Field<string[]>(c, "Titles").Length).ToArray()));

            app.Tap(App.Field<UIButtonView>(menu, "BtnClose"));
            app.WaitFor(() => !App.Field<bool>(menu, "IsQuickMenuActive"), "the quick menu to close");
            // Only the quick menu closes; the functions menu itself must not start disposing.
            Assert.False(app.Run(() => menu.IsDisposing));
        }
    }

    /// <summary>Taps on the functions menu as a finger does.</summary>
    static class MenuTaps
    {
        /// <summary>Taps the switch's slot for the group.</summary>
        public static void Group(App app, FunctionsMenuComp menu, int group)
        {
            var sw = App.Field<UISwitchView>(menu, "SwitchFuncButtons");
            var r = app.Run(() => sw.Rectf);
            // Slot centres sit at (g + 0.5) / 5 of the width; group 2, for example, is tapped at
            // the middle, X + W / 2.
            app.Tap(new Vector2(r.X + r.Width * (group + 0.5f) / 5, r.Y + r.Height / 2));
        }

        /// <summary>The group, then the slider's neighbouring items one by one until the function is in the middle.</summary>
        public static void Choose(App app, FunctionsMenuComp menu, int group, int index)
        {
            Group(app, menu, group);
            var slider = App.Field<UIListView_TextureList_ModMenu>(menu, "SliderMenu");
            MethodInfo itemRectf = typeof(UIListView_TextureList).GetMethod("ItemRectf", BindingFlags.Instance | BindingFlags.NonPublic);
            int selected;
            // The selected index is read again after every tap, since each tap moves the slider.
            while ((selected = app.Run(() => slider.SelectedIndex)) != index)
            {
                // Math.Sign picks the neighbour toward the target: from 0 to 3 the taps go to
                // items 1, 2 and 3.
                var r = app.Run(() => (Rectanglef)itemRectf.Invoke(slider, new object[] { selected + Math.Sign(index - selected) }));
                app.Tap(new Vector2(r.X + r.Width / 2, r.Y + r.Height / 2));
                Thread.Sleep(600);
            }
            // The help must show LstFuncs[group].Value[index] before the test goes on.
            app.WaitFor(() => Chosen(menu) == App.Field<List<KeyValuePair<string, string[]>>>(menu, "LstFuncs")[group].Value[index], "the function's help");
        }

        /// <summary>The function whose help the menu shows.</summary>
        public static string Chosen(FunctionsMenuComp menu)
        {
            var group = (int)typeof(FunctionsMenuComp).GetField("SelectedGroup", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // SelectedFunc keeps one index per group, so the chosen function is func[group] within
            // the selected group.
            var func = (int[])typeof(FunctionsMenuComp).GetField("SelectedFunc", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            return App.Field<List<KeyValuePair<string, string[]>>>(menu, "LstFuncs")[group].Value[func[group]];
        }

        /// <summary>Taps the slider's middle item, which chooses it.</summary>
        public static void TapSelected(App app, FunctionsMenuComp menu)
        {
            var r = app.Run(() => App.Field<UIListView_TextureList_ModMenu>(menu, "SliderMenu").Rectf);
            // The selected item sits at the slider's middle.
            app.Tap(new Vector2(r.X + r.Width / 2, r.Y + r.Height / 2));
        }
    }
}

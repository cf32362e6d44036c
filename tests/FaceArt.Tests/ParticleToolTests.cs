using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;
using XnaUI;
using Xunit;

namespace FaceArt.Tests
{
    /// <summary>The particle tool opened as the functions menu opens Weather, on a dark grey photo.</summary>
    public class ParticleToolTests
    {
        static readonly Color Grey = new Color(40, 40, 40);

        /// <summary>
        /// From the main screen, opens Weather as the menu does (StartParticleComp with Snow, white discs, first) and
        /// paints a short stroke in the middle of the picture.
        /// </summary>
        static ParticleComp OpenAndPaint(App app)
        {
            FunctionsMenuComp menu = app.OpenFunctionsMenu();
            app.Run(() => App.StartComponent(menu, "Weather"));
            app.WaitForComponent<ParticleComp>();
            ParticleComp tool = app.Component<ParticleComp>();
            System.Threading.Thread.Sleep(1500);
            Drag(app, tool, 20, 12);
            System.Threading.Thread.Sleep(2000);
            return tool;
        }

        /// <summary>A finger pressed at the picture's middle, moved across it, back and forth, and lifted.</summary>
        static void Drag(App app, ParticleComp tool, float length, int moves)
        {
            var view = App.Field<UIImageParticleMaskView>(tool, "ImageParticleMaskView");
            Vector2 c = app.Run(() => new Vector2(view.Rectf.X + view.Rectf.Width / 2, view.Rectf.Y + view.Rectf.Height / 2));
            TouchPanelFork.InjectTouchForTest(1, TouchLocationState.Pressed, c);
            for (int i = 0; i < moves; i++)
                TouchPanelFork.InjectTouchForTest(1, TouchLocationState.Moved, c + new Vector2((float)Math.Sin(i + 1) * length, (i % 3 - 1) * length / 4));
            TouchPanelFork.InjectTouchForTest(1, TouchLocationState.Released, c);
            for (int i = 0; i < moves + 4; i++)
                app.Run(() => 0);
        }

        static int WhitePixels(App app) =>
            app.Picture().Count(p => p.R > 200 && p.G > 200 && p.B > 200);

        [Fact]
        public void PaintedParticlesAreKeptOnOkAndWipeRemovesThem()
        {
            using var app = new App(App.Photo(400, 300, (x, y) => Grey));
            app.OpenPhotoFromLibrary();
            ParticleComp tool = OpenAndPaint(app);
            app.Tap(App.Field<UIButtonView>(tool, "BtnNext"));
            app.Tap(tool.OkButton);
            app.WaitForComponent<MainComp>();
            Assert.True(WhitePixels(app) > 200, "the snow is in the picture");

            // Again on the kept picture: paint, Wipe over the stroke, OK: nothing new stays.
            int before = WhitePixels(app);
            tool = OpenAndPaint(app);
            app.Tap(App.Field<UIButtonView>(tool, "BtnNext"));
            app.Tap(App.Field<UISwitchView>(tool, "SwitchFuncButtons"));
            Drag(app, tool, 60, 40);
            app.Tap(tool.OkButton);
            app.WaitForComponent<MainComp>();
            Assert.Equal(before, WhitePixels(app));
        }

        [Fact]
        public void CancelAfterBackGivesThePictureBack()
        {
            using var app = new App(App.Photo(400, 300, (x, y) => Grey));
            app.OpenPhotoFromLibrary();
            ParticleComp tool = OpenAndPaint(app);
            app.Tap(App.Field<UIButtonView>(tool, "BtnNext"));
            // Back keeps the particles into the picture (IsSaveResultAfterBack); Cancel then drops them.
            app.Tap(App.Field<UIButtonView>(tool, "BtnPrevious"));
            Assert.True(WhitePixels(app) > 200, "Back kept the snow");
            // ReSize to its own rectangle keeps it, however often.
            Rectanglef rect = app.Run(() => tool.GetRectf());
            app.Run(() => { tool.ReSize(rect); tool.ReSize(rect); });
            Assert.Equal(rect, app.Run(() => tool.GetRectf()));
            app.Tap(tool.CancelButton);
            app.WaitForComponent<MainComp>();
            Assert.Equal(0, WhitePixels(app));
        }
    }
}

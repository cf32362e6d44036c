/*
 * Keeps a debug registry of objects through weak references, so the registry does not keep them
 * from being collected, each tagged with the file, member and line given when it was registered.
 * Add appends entries with a rising index. GetAlives walks the entries whose targets are still
 * alive, reads a disposed flag for textures and animations, and sorts report lines into undisposed
 * animations, other live objects and disposed objects. It then drops entries whose targets were
 * collected and copies the grouped report, with an entry count and the managed heap size, to the
 * clipboard. The static lstShowed list remembers across calls which indices were already reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNAAnimation;

namespace SharedClasses
{
    public static class GcControls
    {
        /// <summary>
        /// One registration: the weak reference, the caller details printed in the report, and the
        /// unique index used to tell whether the entry was already reported.
        /// </summary>
        private class WeakRef
        {
            public WeakReference WeakRf;
            public string CallerFilePath;
            public string CallerMemberName;
            public int CallerLineNumber;
            public int Index;
        }


        private static List<WeakRef> WeakRefs = new List<WeakRef>();

        /// <summary>
        /// Starts at 1 because GetAlives treats a FirstOrDefault result of 0 as not yet reported;
        /// an entry with index 0 would always look new.
        /// </summary>
        private static int index = 1;
        private static List<int> lstShowed = new List<int>();

        /// <summary>
        /// Every call appends a new entry, so registering the same object twice gives two entries
        /// with different indices that are reported separately.
        /// </summary>
        public  static void Add(Object obj, string callerFilePath, string callerMemberName, int callerLineNumber)
        {

            WeakRefs.Add(new WeakRef
            {
                Index = index++,
                WeakRf = new WeakReference(obj),
                CallerFilePath = callerFilePath,
                CallerMemberName = callerMemberName,
                CallerLineNumber = callerLineNumber
            });
        }

        /// <summary>
        /// With onlyShowNewAdded false every live entry is reported; with true, only entries whose
        /// index no earlier call reported. Either way the clipboard gets the grouped report, and
        /// the method returns only the last line built.
        /// </summary>
        public static string GetAlives(bool onlyShowNewAdded=false)
        {
 
            string text = "";

            var strDispose = "";
            var strExist = "";
            var strAnim = "";

            int i = 0;

            var propNames = new[]
            {"IsDispose", "IsDisposing", "IsVisible", "IsEnabled", "Visible", "Enabled"};
            foreach (var weakRef in WeakRefs)
            {
                // The target is read once and kept alive to the end of this entry, so it cannot be
                // collected between the check and the reads below.
                var target = weakRef.WeakRf.Target;
                if (target != null)
                {

                    var isDisposed = false;

                    var name = target.GetType().ToString();

                    // Keeps the text after the last backslash, so 'src\Game\Menu.cs' becomes
                    // 'Menu.cs'; with no backslash LastIndexOf gives -1, and the whole path is
                    // kept.
                    string path = weakRef.CallerFilePath.Substring(weakRef.CallerFilePath.LastIndexOf("\\") + 1);


                    // RenderTarget2D is tested before Texture2D because a render target is also a
                    // Texture2D and would otherwise be labelled as a plain texture.
                    if (weakRef.WeakRf.Target is RenderTarget2D)
                    {
                        name = "RenderTarget2d";
                        isDisposed = (weakRef.WeakRf.Target as RenderTarget2D).IsDisposed;
                    }
                    else if (weakRef.WeakRf.Target is Texture2D)
                    {
                        name = "Texture2D";
                        isDisposed = (weakRef.WeakRf.Target as Texture2D).IsDisposed;
                    }
                    else if (weakRef.WeakRf.Target is DrawableGameComponent)
                    {

                        var gameComponent = weakRef.WeakRf.Target as DrawableGameComponent;
                        name = "DrwablGmCmp " + name + "\n";

                        // Appends a 'prop = value' line for each listed property whose lookup
                        // returns non-null; this branch never sets isDisposed, so game components
                        // always report false.
                        foreach (var prop in propNames)
                        {
                            var val = GetValueFromProb(gameComponent, prop);
                            if (val != null)
                            {
                                if (prop == "IsDisposing" && !(bool)val)
                                {
                                    if (weakRef.WeakRf.Target is XnaUI.UIButtonView)
                                    {
                                            (weakRef.WeakRf.Target as XnaUI.UIButtonView).GetListeners();
                                    }
                                }

                                name += prop + " = " + val + "\n";
                            }
                        }
                    }
              

                    else if (weakRef.WeakRf.Target is FloatAnimation)
                    {

                        isDisposed = (weakRef.WeakRf.Target as FloatAnimation).IsDisposed;

                    }
                    else if (weakRef.WeakRf.Target is Vector2Animation)
                    {

                        isDisposed = (weakRef.WeakRf.Target as Vector2Animation).IsDisposed;

                    }
                    else if (weakRef.WeakRf.Target is Vector3Animation)
                    {

                        isDisposed = (weakRef.WeakRf.Target as Vector3Animation).IsDisposed;

                    }
                    else if (weakRef.WeakRf.Target is Vector4Animation)
                    {

                        isDisposed = (weakRef.WeakRf.Target as Vector4Animation).IsDisposed;

                    }
                    GC.KeepAlive(target);


                    // Because indices start at 1, a FirstOrDefault result of 0 means the index is
                    // absent. The index is recorded even when not filtering, so a later call with
                    // onlyShowNewAdded true skips every entry any earlier call has seen.
                    bool isNewAdded = lstShowed.FirstOrDefault(s => s==weakRef.Index)==0;
                    if (isNewAdded)
                    {
                        lstShowed.Add(weakRef.Index);

                    }

                    if (onlyShowNewAdded && isNewAdded || !onlyShowNewAdded)
                    {
                      
                        i++;
                    text =
                            $"{i} - {name} isDisposed = {isDisposed} {path} {weakRef.CallerMemberName} {weakRef.CallerLineNumber}{Environment.NewLine}";
                    // Grouping goes by the name string: undisposed objects whose type name
                    // contains 'Animation' come first in the clipboard text, then other live
                    // objects, then disposed ones.
                    if (name.Contains("Animation") && !isDisposed)
                    {
                        strAnim += text; //we always need to see these since they cause heavy leak
                    }
                    else if (isDisposed)
                    {
                        strDispose += text;
                    }
                    else
                    {
                        strExist += text;
                    }

                    }
                }
            }
          // Collected entries are removed only after the loop, because removing from WeakRefs
          // while enumerating it would throw.
          WeakRefs.RemoveAll(x => !x.WeakRf.IsAlive);
       

          // GetTotalMemory(false) does not force a collection first; integer division floors, so
          // 5,000,000 bytes reads as 4 Mb.
          var total = (GC.GetTotalMemory(false)/1024/1024) + " Mb";
           PlatformSpec.ClipboardSetText(i + " Element - Total Mem Usage = " + total + Environment.NewLine + strAnim + strExist + strDispose);
           

            // text holds only the line of the last reported entry, or an empty string when nothing
            // was reported.
            return text;
        }

     




        private static object GetValueFromProb(object source, string propertyName)
        {
            return null;
}
    }
}

/*
 * Holds shared static state: a ResourceManager over the assembly's embedded ElreDor_MyResource
 * resources and one Options object with default opacity, taskbar and tree-expansion settings for
 * two navigator windows. Both fields stay null until their Init method runs, so they must be
 * called before either is read.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;

namespace ElreDor
{
    /// <summary>
    /// Marked serializable so an Options instance can be serialized as a whole.
    /// </summary>
    [Serializable]
    public class Options
    {
        public double DesignerNavigator_OpacityValue = 0.5;
        public Boolean DesignerNavigator_ShowInTaskBar = true;
        public Boolean DesignerNavigator_ExpandTrees = true;

        public double SourceNavigator_OpacityValue = 0.5;
        public Boolean SourceNavigator_ShowInTaskBar = true;
        public Boolean SourceNavigator_ExpandTrees = true;
    }

    public class Common
    {
        internal static ResourceManager MyRes;
        internal static Options MyOps;

        internal static void InitResourceManager()
        {
            MyRes = new ResourceManager("ElreDor.ElreDor_MyResource", Assembly.GetExecutingAssembly());
        }

        internal static void InitOptions()
        {
            MyOps = new Options();
        }
    }
}

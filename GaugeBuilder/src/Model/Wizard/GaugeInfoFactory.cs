/*
 * Chooses a reader by extension: a path ending in ".cab", in any letter case, is read into a
 * Pre2014GaugeInfo whose read errors pass through. Any other path, including null, throws
 * ArgumentException.
 */
using System;
using System.IO;

namespace GaugeBuilder.Model.Wizard
{
    public static class GaugeInfoFactory
    {
        public static IGaugeInfo Build(string filePath)
        {
            if (".cab".Equals(Path.GetExtension(filePath), StringComparison.InvariantCultureIgnoreCase))
            {
                Pre2014GaugeInfo pre2014Info = new Pre2014GaugeInfo();
                pre2014Info.ReadFromCab(filePath);
                return pre2014Info;
            }

            throw new ArgumentException("filePath");
        }
    }
}

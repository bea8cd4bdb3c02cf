/*
 * Keeps one value per fine cell code in a two-level dictionary keyed first by the code's first
 * eight characters and then by the remainder. SetValue inserts new cells, and for a code already
 * present it raises only the stored depth of immersion when the new one is greater, so elevation
 * and flow rate stay as first stored. Count totals all inner entries.
 */
using System.Collections.Generic;
using System.Linq;
using SinsuiComposer.BuisinessLogic.Entities;

namespace SinsuiComposer.Converter
{
    public class MeshCodeManager
    {
        // meshname and meterval
        public Dictionary<string, Dictionary<string, MaxCSVValue>> depth = new Dictionary<string, Dictionary<string, MaxCSVValue>>();

        public MeshCodeManager()
        {

        }

        public void SetValue(string meshcode, MaxCSVValue value)
        {
            // A code shorter than eight characters makes Substring throw.
            string meshCode3 = Get3Meshcode(meshcode);
            string meshCode4 = Get4Meshcode(meshcode);
            Dictionary<string, MaxCSVValue> meshCode4cm = null;
            if (depth.ContainsKey(meshCode3))
            {
                meshCode4cm = depth[meshCode3];
                if(meshCode4cm.ContainsKey(meshCode4))
                {
                    if(value.depthofImmersion > meshCode4cm[meshCode4].depthofImmersion)
                    {
                        meshCode4cm[meshCode4].depthofImmersion = value.depthofImmersion;
                    }
                } else
                {
                    // The passed object itself is stored, so later raises update that same
                    // instance.
                    meshCode4cm.Add(meshCode4, value);
                }

            }
            else
            {

                meshCode4cm = new Dictionary<string, MaxCSVValue>();
                meshCode4cm[meshCode4] = value;
                depth.Add(meshCode3, meshCode4cm);
            }

        }

        public bool Contains(string meshcode)
        {
            string meshCode3 = Get3Meshcode(meshcode);
            string meshCode4 = Get4Meshcode(meshcode);

            if (!depth.ContainsKey(meshCode3))
            {
                return false;
            }
            if (!depth[meshCode3].ContainsKey(meshCode4))
            {
                return false;
            }
            return true;

        }

        public int Count()
        {
            // Sums the inner entries across all prefixes, which equals the number of distinct full
            // codes.
            return depth.SelectMany(d => d.Value).Count();
        }

        private string Get3Meshcode(string meshcode)
        {
            return meshcode.Substring(0, 8);
        }
        private string Get4Meshcode(string meshcode)
        {
            return meshcode.Substring(8);
        }
    }
}

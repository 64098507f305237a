/*
 * Exposes the embedded intro PNG as a Bitmap read from the assembly's manifest resource stream.
 */
namespace SolsaNor.Properties {
    
    
    /// <summary>The launcher's images, embedded from src/SolsaNor/Resources.</summary>
    internal class Resources {
        
        internal static global::System.Drawing.Bitmap intro {
            get {
                // Each get builds a new Bitmap, which the caller then owns.
                return new global::System.Drawing.Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("SolsaNor.Resources.intro.png"));
            }
        }
    }
}

using System;
using LorbeRel.Core.Models.Geo;

namespace BrareVan.LorbeRel.Map.Controls
{
    /// <summary>
    /// A collection of invocations that must be assigned from a C# wrapper.
    /// </summary>
    internal class MapControls
    {
        /// <summary>
        /// Each delegate stays null until a MapControl receives this object through its MapControls
        /// property.
        /// </summary>
        public Action<global::LorbeRel.Core.Models.Geo.Coordinates>? AnimatedPanToPoint { get; set; }

        public Action<double>? ZoomToCenter { get; set; }

        public Action<global::LorbeRel.Core.Models.Geo.Coordinates>? AnimatedZoomAndPanToPoint { get; set; }

        /// <summary>
        /// Not nullable, yet stays unassigned until a MapControl attaches.
        /// </summary>
        public Action AnimatedZoomIn { get; set; }

        public Action<double, global::LorbeRel.Core.Models.Geo.Coordinates>? AnimatedZoomAboutPoint { get; set; }

        public Action<double>? AnimatedZoomToCenter { get; set; }

        public Action? AnimatedResetToDefaultScale { get; set; }

        /// <summary>
        /// Zooms in one step along the map's discrete scale levels.
        /// </summary>
        public Action? StepZoomIn { get; set; }

        /// <summary>
        /// Zooms out one step along the map's discrete scale levels.
        /// </summary>
        public Action? StepZoomOut { get; set; }

        /// <summary>
        /// Invokes the given action after the viewport has rendered at the target size.
        /// </summary>
        public Action<Action> InvokeAfterNextViewportSizeChange { get; set; }
    }
}


namespace GraphSharp.Controls
{
    /// <summary>
    /// Represents a layout animation context.
    /// </summary>

    public class AnimationContext : IAnimationContext
    {

        /// <summary>
        /// The graph layout.
        /// </summary>
        public GraphCanvas GraphCanvas { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="AnimationContext"/> class.
        /// </summary>
        /// <param name="canvas">The graph canvas which will be used with the animation context.</param>
        public AnimationContext(GraphCanvas canvas)
        {
            // The canvas is stored as given.
            this.GraphCanvas = canvas;
        }
    }
}

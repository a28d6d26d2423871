using System.Windows.Controls;

namespace LorvaTia.Controls
{
    /// <summary>Volume slider and mute of the video player (its VideoPlayerWindowVM).</summary>
    public partial class VolumeControl : UserControl
    {
        public VolumeControl()
        {
            InitializeComponent();
        }
    }
}

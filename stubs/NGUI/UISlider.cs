// Stand-in for the NGUI toolkit: UISlider, a progress bar the player drags.
public class UISlider : UIProgressBar
{
}

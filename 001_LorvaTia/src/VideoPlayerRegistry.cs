/*
 * Keeps a process-wide table of open video player windows, keyed by the Guid each window creates
 * for itself, so CloseAll can shut them all down together. Register, Unregister and CloseAll log
 * failures rather than throw them.
 */
using System.Linq;
using LorvaTia;

public class VideoPlayerRegistry
{
    private const string ClsName = "VideoPlayersController";

    /// <summary>
    /// Created lazily on the first GetInstance call.
    /// </summary>
    private static VideoPlayerRegistry m_instance;
    public static VideoPlayerRegistry GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new VideoPlayerRegistry();
        }

        return m_instance;
    }

    private readonly System.Collections.Generic.Dictionary<System.Guid, VideoPlayerWindow> m_active = new System.Collections.Generic.Dictionary<System.Guid, VideoPlayerWindow>();

    private VideoPlayerRegistry()
    {

    }

    public void Register(System.Guid id, VideoPlayerWindow wnd)
    {
        try
        {
            // Adding a Guid that is already present throws; the exception is caught and logged,
            // and the first window stays registered.
            this.m_active.Add(id, wnd);
        }
        catch (System.Exception e)
        {
            LogHelper.LogInfo(string.Format(LorvaTia.Properties.Resources.strCantAddActiveVideoPlayer, ClsName), e);
        }
    }

    public void Unregister(System.Guid id)
    {
        try
        {
            this.m_active.Remove(id);
        }
        catch (System.Exception e)
        {
            LogHelper.LogInfo(string.Format(LorvaTia.Properties.Resources.strCantRemoveActiveVideoPlayer, ClsName), e);
        }
    }

    /// <summary>
    /// Shutdown
    /// </summary>
    public void CloseAll()
    {
        try
        {
            // Copied to a list because each Close runs the window's closing handler, which
            // unregisters it and so changes the dictionary during the loop.
            System.Collections.Generic.List<VideoPlayerWindow> l_vw = this.m_active.Values.ToList();

            foreach (VideoPlayerWindow l_wnd in l_vw)
            {
                l_wnd.Close();
            }
        }
        catch (System.Exception e)
        {
            LogHelper.LogInfo(string.Format(LorvaTia.Properties.Resources.strCantCloseActiveVideoPlayers, ClsName), e);
        }
    }
}

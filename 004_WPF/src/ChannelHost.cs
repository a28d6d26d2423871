/*
 * Holds an output channel, an input channel and an optional mapped session, all built from sources
 * given to the constructor. The mapped session is set up once, and only when trigger options are
 * given. Connect creates both channels and CloseChannels drops them; Dispose closes the channels
 * before releasing the session. The flag set by SetEnabled is kept on the host, copied into lg on
 * channels created later, and pushed at once to channels already open.
 */
using System;
using GalroLio.DirectConnection;

public class ChannelHost : IDisposable
{
    private OutputChannel m_session;
    private InputChannel m_asyncSession;
    private MappedSession m_trigSession;


    private readonly IInputSource m_mmfContents;
    private readonly IOutputSource m_transportContents;
    private readonly SessionOptions m_transportTriggers;

    private bool m_hasClientMouseEvent = false;

    public ChannelHost(IInputSource mmfContents, IOutputSource transportContents, SessionOptions transportTriggers)
    {
        m_mmfContents = mmfContents;

        m_transportContents = transportContents;
        m_transportTriggers = transportTriggers;

        InitMmf();
    }

    public void Dispose()
    {
        CloseChannels();
        ReleaseMmf();
    }

    /// <summary>
    /// Each channel gets lg before its A(IntPtr) call. The output channel receives IntPtr.Zero, and
    /// only the input channel receives the window handle.
    /// </summary>
    public void Connect(IntPtr hWnd)
    {
        m_session = new OutputChannel();

        if (m_transportContents != null)
        {
            m_session.A(m_transportContents);
        }

        m_session.lg = m_hasClientMouseEvent;

        m_session.A(IntPtr.Zero);

        m_asyncSession = new InputChannel();
        if (m_mmfContents != null)
        {
            m_asyncSession.A(m_mmfContents);
        }

        m_asyncSession.lg = m_hasClientMouseEvent;

        m_asyncSession.A(hWnd);
    }

    private void InitMmf()
    {
        if (m_transportTriggers != null)
        {
            m_trigSession = new MappedSession();
            m_trigSession.A(m_transportTriggers);

            ((IMappedSession)m_trigSession).a();
        }
    }

    /// <summary>
    /// Each field is set to null after a(). A second call, or Dispose after an explicit close, then
    /// skips it, and SetEnabled no longer updates it.
    /// </summary>
    public void CloseChannels()
    {
        if (m_session != null)
        {
            m_session.a();
            m_session = null;
        }

        if (m_asyncSession != null)
        {
            m_asyncSession.a();
            m_asyncSession = null;
        }

    }

    private void ReleaseMmf()
    {
        if (m_trigSession != null)
        {
            ((IMappedSession)m_trigSession).B();
            m_trigSession = null;
        }
    }

    public void SetEnabled(bool value)
    {
        m_hasClientMouseEvent = value;

        if (m_asyncSession != null)
        {
            m_asyncSession.lg = m_hasClientMouseEvent;
        }

        if (m_session != null)
        {
            m_session.lg = m_hasClientMouseEvent;
        }
    }
}

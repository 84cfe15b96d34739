/*
 * Plays a sprite-frame animation on a SpriteRenderer that the caller passes in every frame. The
 * animation can also fade alpha. Init sets the frames, cycle length and fade mode. Play arms a
 * number of cycles. OnUpdate advances a timer, picks the frame for the elapsed fraction of the
 * cycle and handles the end of each cycle. Stop ends playback early and clears the sprite on the
 * renderer that was cached by the last OnUpdate.
 */
using UnityEngine;

public class Anim
{
    //--------------------------------------
    private Sprite[] m_Sprites = null;

    /// <summary>
    /// Length of one cycle in seconds. While it is 0 or less, OnUpdate does nothing and Play
    /// refuses to start.
    /// </summary>
    private float m_Duration = 0;

    /// <summary>
    /// Seconds elapsed in the current cycle. It goes negative during a loop interval, and the
    /// sprite is hidden until it is back above 0.
    /// </summary>
    private float m_Timer;

    /// <summary>
    /// Cycles left to play. OnUpdate only works while this is above 0, whatever m_IsPlaying says.
    /// </summary>
    private int m_LoopTimes;
    private float m_LoopInterval;

    private bool m_IsPlaying;

    //--------------------------------------
    private TransparentRamp m_TransparentRamp = TransparentRamp.None;

    //--------------------------------------
    private bool m_Blend;
    /// <summary>
    /// When true, the last frame stays on the renderer after playback ends or Stop is called.
    /// Otherwise the sprite is cleared.
    /// </summary>
    private bool m_ShowLast;

    /// <summary>
    /// When true, the cycle counter is refilled to 99 at the end of each cycle, so playback never
    /// runs out.
    /// </summary>
    private bool m_LoopAlways;

    //cache
    private SpriteRenderer m_Renderer;

    public bool isPlay
    {
        get { return m_IsPlaying; }
    }

    /// <summary>
    /// Init turns on endless looping but leaves m_LoopTimes at 0, so nothing shows until Play is
    /// called.
    /// </summary>
    public void Init(Sprite[] s, float duration, TransparentRamp transparentRamp = TransparentRamp.None)
    {
        m_Sprites = s;
        m_Duration = duration;
        m_TransparentRamp = transparentRamp;
        m_LoopAlways = true;
    }

    /// <summary>
    /// The caller must pass the same renderer every frame, because it is cached here for Stop to
    /// clear.
    /// </summary>
    public void OnUpdate(SpriteRenderer renderer)
    {
        //没有动画可以在放的就退出
        if (m_Duration <= 0)
            return;
        if (m_LoopTimes > 0)
        {
            m_Renderer = renderer;
            m_Timer += Time.deltaTime;
            // A cycle has ended. This frame only decrements the counter and rewinds the timer; it
            // does not draw or fade.
            if (m_Timer > m_Duration)
            {
                m_LoopTimes--;
                if (m_LoopTimes > 0)
                {
                    // The overshoot is carried into the next cycle, and the interval is then
                    // subtracted. With a 1 s duration, a 0.5 s interval and the timer at 1.1, the
                    // timer becomes -0.4, so the sprite stays hidden for about 0.4 s.
                    m_Timer -= m_Duration;
                    if (m_LoopInterval > 0.0001f)
                        m_Timer -= m_LoopInterval;
                }
                else
                {
                    m_IsPlaying = false;
                    m_Timer = 0;
                    m_LoopTimes = 0;
                    if (!m_ShowLast)
                        renderer.sprite = null;
                }

                if (m_LoopAlways)
                {
                    // This runs after the finished branch as well, so a looping animation whose
                    // counter reaches 0 keeps updating. m_IsPlaying still reads false in that
                    // case.
                    m_LoopTimes= 99;
                }
            }
            else if (m_Timer > 0)
            {
                if (m_TransparentRamp == TransparentRamp.BecomeOpaque)
                {
                    // Alpha follows the cycle fraction. For example, at 0.25 s of a 1 s cycle,
                    // BecomeOpaque gives 0.25 and BecomeTransparent gives 0.75.
                    renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, m_Timer / m_Duration);
                }
                else if (m_TransparentRamp == TransparentRamp.BecomeTransparent)
                {
                    renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, 1 - m_Timer / m_Duration);
                }
                else if (m_TransparentRamp == TransparentRamp.BecomeTransparentHalf)
                {
                    // This mode fades only to half opacity: alpha goes from 1 down to 0.5 over the
                    // cycle.
                    renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, 1 - 0.5f * m_Timer / m_Duration);
                }

                if (m_Sprites != null && m_Sprites.Length > 0)
                //要么Sprites里放Prefab，要么放很多clip，否则都没有纹理
                {
                    if (m_Sprites.Length == 1)
                    {
                        renderer.sprite = m_Sprites[0];
                    }
                    else if (m_Sprites.Length > 0)
                    {
                        // The frame is the elapsed fraction scaled by the frame count. With 4
                        // frames and a 1 s cycle, timer 0.6 gives index 2. The clamp covers a
                        // timer exactly equal to the duration, which would otherwise give index 4.
                        int spriteIndex = (int)(m_Sprites.Length * m_Timer / m_Duration);
                        if (spriteIndex >= m_Sprites.Length)
                        {
                            spriteIndex = m_Sprites.Length - 1;
                        }
                        renderer.sprite = m_Sprites[spriteIndex];
                    }
                }
            }
            else
            {
                // Timer is at or below zero, meaning a loop interval or the very first frame, so
                // nothing is shown.
                renderer.sprite = null;
            }
        }
        else
        {
            return;
        }
    }

    /// <param name="loopTimes">次数，如果是0，一直放</param>
    /// <param name="showLast">消失在最后一帧，否则消失在clip播放后</param>
    /// <param name="loopInterval">中间间隔</param>
    public void Play(int loopTimes = 0, bool showLast = false, float loopInterval = 0)
    {
        // Calls made while the animation is playing are ignored, so call Stop first to restart
        // with new settings.
        if (m_IsPlaying)
            return;
        // A near-zero duration would make the frame index and fade divide by almost nothing, so
        // playback is refused.
        if (m_Duration <= 0.0001f)
        {
            m_IsPlaying = false;
            m_LoopTimes = 0;
            return;
        }
        m_Timer = 0;
        // A loopTimes of 0 or less means endless looping, using the refilled 99-cycle counter.
        if (loopTimes <= 0)
        {
            m_LoopAlways = true;
            m_LoopTimes = 99;
        }
        else
        {
            m_LoopTimes = loopTimes;
            m_LoopAlways = false;
        }
        m_LoopInterval = loopInterval;
        m_ShowLast = showLast;
        m_IsPlaying = true;
    }

    /// <summary>
    /// 停止动画。
    /// </summary>
    public void Stop()
    {
        // Only acts while m_IsPlaying is set. It zeroes the counter so OnUpdate stops, and clears
        // the sprite unless showLast was requested.
        if (m_IsPlaying)
        {
            m_IsPlaying = false;
            m_LoopTimes = 0;
            if ( m_Renderer != null && !m_ShowLast )
                m_Renderer.sprite = null;
        }
    }
}

// The game's own sprite-number roller: steps its UISprite through the numbered
// sprites prefix + 0..frameCount-1 + postfix. Setting currentIndex shows that frame and rolls on from it
// until Stop(); SpriteTable stops it when it comes round to the wanted digit.
using UnityEngine;

public class AutoNguiSpriteAnim : MonoBehaviour
{
    public string namePrefix = "score_num_";
    public string namePostfix = string.Empty;
    public int frameCount = 10;
    public float framesPerSecond = 20f;

    private UISprite m_sprite;
    private bool m_isPlaying = false;
    private float m_timer = 0f;

    private int m_currentIndex = 0;
    public int currentIndex
    {
        get
        {
            return m_currentIndex;
        }
        set
        {
            m_currentIndex = value;
            // Resetting the timer gives the newly set frame a full frameTime on screen before
            // rolling on.
            m_timer = 0f;
            m_isPlaying = true;
            _ShowFrame();
        }
    }

    public void Stop()
    {
        m_isPlaying = false;
    }

    void Update()
    {
        if (!m_isPlaying)
            return;

        m_timer += Time.deltaTime;
        float frameTime = 1f / framesPerSecond;
        // A long frame can advance several steps. At 20 fps frameTime is 0.05, so 0.12 s moves two
        // frames and carries 0.02 over.
        while (m_timer >= frameTime)
        {
            m_timer -= frameTime;
            // Wraps at frameCount, keeping the index in 0..frameCount-1; with ten frames, 9 goes
            // to 0.
            m_currentIndex = (m_currentIndex + 1) % frameCount;
        }
        _ShowFrame();
    }

    void _ShowFrame()
    {
        if (m_sprite == null)
            m_sprite = GetComponent<UISprite>();

        m_sprite.spriteName = namePrefix + m_currentIndex + namePostfix;
    }
}

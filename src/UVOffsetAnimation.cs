/*
 * Scrolls the main texture offset of this renderer's material in one of four directions at
 * ScrollSpeed units per second. SetupDir turns the direction and speed into per-axis rates, and
 * Update adds those rates times frame time each frame. Direction or speed changes at runtime are
 * detected against the stored values and applied.
 */
using UnityEngine;

public class UVOffsetAnimation : MonoBehaviour 
{
    public UVDirection ScrollDirection;

    public float ScrollSpeed;

    private Material m_pMaterial;

    private float m_fSpeedX;

    private float m_fSpeedY;

    private UVDirection m_eOldDir;

    private float m_fOldSpeed;

    public enum UVDirection
    {
        Up,
        Down,
        Right,
        Left
    };

    private void Start()
    {
        m_fOldSpeed = ScrollSpeed;
        // Reading renderer.material gives this renderer its own material copy, so other objects
        // that share the material do not scroll.
        m_pMaterial = renderer.material;
        SetupDir();
    }

    private void Update()
    {
        // Recomputes the axis rates only when the inspector values differ from those used last.
        if (ScrollDirection != m_eOldDir || ScrollSpeed != m_fOldSpeed)
        {
            SetupDir();
        }

        // Example: Left at speed 0.5 lowers the x offset by 0.5 each second.
        m_pMaterial.mainTextureOffset += new Vector2(TimeManager.deltaTime * m_fSpeedX, TimeManager.deltaTime * m_fSpeedY);
    }

    private void SetupDir()
    {
        m_fSpeedX = 0.0f;
        m_fSpeedY = 0.0f;

        if (ScrollDirection == UVDirection.Down)
        {
            m_fSpeedY = -ScrollSpeed;
        }
        else if (ScrollDirection == UVDirection.Up)
        {
            m_fSpeedY = ScrollSpeed;
        }
        else if (ScrollDirection == UVDirection.Right)
        {
            m_fSpeedX = ScrollSpeed;
        }
        else if (ScrollDirection == UVDirection.Left)
        {
            m_fSpeedX = -ScrollSpeed;
        }

        m_eOldDir   = ScrollDirection;
        m_fOldSpeed = ScrollSpeed;
    }

}

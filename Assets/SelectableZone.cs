/*
 * Base for zones a click can select. Selection lasts m_selectedCounter seconds, each Select call
 * restarts that timer, and LateUpdate unselects the zone once it runs out. OnSelect runs only on
 * the first Select of a streak, while OnUnselect runs on every Unselect.
 */
using UnityEngine;

public abstract class SelectableZone : Zone
{
    private bool m_isSelected = false;
    private float m_selectedTime = 0;

    [SerializeField]
    private float m_selectedCounter = 0.5f;

    public bool IsSelected { get { return m_isSelected;} }

    public abstract void TurnOffVisualAid();
    public abstract void TurnOnVisualAid();

    protected abstract void OnSelect();
    protected abstract void OnUnselect();

    public void Select()
    {
        // MouseClicker selects the same zone again on later clicks; repeat calls only reset the
        // timer.
        if (!m_isSelected) 
        {
            OnSelect();
        } // else needs to be refreshed..

        m_isSelected = true;
        m_selectedTime = m_selectedCounter;
    }

    public void Unselect()
    {
        m_isSelected = false;
        OnUnselect();
    }

    protected virtual void LateUpdate()
    {
        if(m_isSelected)
        {
            m_selectedTime -= Time.deltaTime;

            if (m_selectedTime <= 0)
            {
                Unselect();
            }
        }
    }
}

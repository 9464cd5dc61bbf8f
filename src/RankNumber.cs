/*
 * Shows a rank as up to three digit sprites from rank_number, centring one, two or three digits
 * around x 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankNumber : MonoBehaviour
{
    public Image m_Number_01;
    public Image m_Number_02;
    public Image m_Number_03;

    public void SetNumber(int number)
    {
        m_Number_03.gameObject.SetActive(false);
        // Ranks 1–3 use the distinct "n_n" sprite; other values below 10, including zero and
        // negatives, use a plain digit.
        if (number>0 && number <= 3)
        {
            m_Number_01.SetSprite(string.Format("rank_number/{0}_{0}", number), true);
            m_Number_01.transform.SetLocal_X(0);
            m_Number_02.gameObject.SetActive(false);
        }
        else if (number<10)
        {
            m_Number_01.SetSprite(string.Format("rank_number/{0}", number), true);
            m_Number_01.transform.SetLocal_X(0);
            m_Number_02.gameObject.SetActive(false);
        }
        else if (number>=100)
        {
            // From 100 up, m_Number_03 holds the hundreds, m_Number_01 the tens and m_Number_02
            // the units: 123 shows 1, 2, 3 at x −24, 0, 24, and 1234 asks for sprite "12".
            m_Number_03.gameObject.SetActive(true);
            m_Number_02.gameObject.SetActive(true);

            m_Number_03.transform.SetLocal_X(-24);
            m_Number_01.transform.SetLocal_X(0);
            m_Number_02.transform.SetLocal_X(24);

            m_Number_03.SetSprite(string.Format("rank_number/{0}", number/100), true);
            m_Number_01.SetSprite(string.Format("rank_number/{0}", (number%100)/10), true);
            m_Number_02.SetSprite(string.Format("rank_number/{0}", number%10), true);
        }
        else
        {
            // Two digits sit at ±12: 45 puts 4 on the left and 5 on the right.
            m_Number_01.SetSprite(string.Format("rank_number/{0}", number/10), true);
            m_Number_02.SetSprite(string.Format("rank_number/{0}", number%10), true);

            m_Number_01.transform.SetLocal_X(-12);
            m_Number_02.transform.SetLocal_X(12);

            m_Number_02.gameObject.SetActive(true);
        }
    }
}

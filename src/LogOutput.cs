/*
 * Collects text in a static string that any code can append to, with no separator added, and
 * copies it every frame into the child Text named "Text".
 */
using UnityEngine;
using UnityEngine.UI;

public class LogOutput : MonoBehaviour
{
    public static string log = string.Empty;

    private Text m_text;

    public static void LogAdd(string str)
    {
        log += str;
    }

    void Start()
    {
        m_text = transform.Find("Text").GetComponent<Text>();
    }

    void Update()
    {
        if (m_text != null)
        {
            m_text.text = log;
        }
    }
}

using System.Collections.Generic;

/// <summary>
/// Latest red-packet exchanges that MyHongBaoPanel rolls; fed by the exchange-news answer.
/// </summary>
public class ExchangeHongBaoNewMgr
{
    // The roll shows three rows at once, so it moves only with three news or more.
    const int ROLL_MIN_COUNT = 3;
    const int MAX_COUNT = 50;

    private static ExchangeHongBaoNewMgr m_instance;
    public static ExchangeHongBaoNewMgr Instance()
    {
        if (m_instance == null)
        {
            m_instance = new ExchangeHongBaoNewMgr();
        }
        return m_instance;
    }

    List<ExchangeHongBaoNew> m_listHBNews = new List<ExchangeHongBaoNew>();
    public bool m_rollMoveToggle = false;

    public List<ExchangeHongBaoNew> GetHBNewsList()
    {
        return m_listHBNews;
    }

    /// <summary>
    /// Adds news not held yet (by id), newest first, keeping the latest MAX_COUNT.
    /// </summary>
    public void AddHBNews(List<ExchangeHongBaoNew> listNews)
    {
        List<ExchangeHongBaoNew> list = new List<ExchangeHongBaoNew>(m_listHBNews);
        for (int i = 0; i < listNews.Count; i++)
        {
            if (!list.Exists(n => n.id == listNews[i].id))
            {
                list.Add(listNews[i]);
            }
        }
        list.Sort((a, b) => b.exchangetime.CompareTo(a.exchangetime));
        if (list.Count > MAX_COUNT)
        {
            list.RemoveRange(MAX_COUNT, list.Count - MAX_COUNT);
        }
        m_listHBNews = list;
        m_rollMoveToggle = m_listHBNews.Count >= ROLL_MIN_COUNT;
    }
}

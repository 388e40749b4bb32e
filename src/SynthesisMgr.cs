/*
 * Gives lookups by id into the synthesis table loaded from ProtoManager. Instance creates the
 * single instance on first use and fills it straight away. Unknown ids return null or false.
 */
using UnityEngine;
using msg_class;
using System.Collections.Generic;

public class SynthesisMgr
{
    private static SynthesisMgr m_instance;
	private Dictionary<int,Protosynthesis> m_data = new Dictionary<int, Protosynthesis>();

    public SynthesisMgr()
    {
        
	}

    public static SynthesisMgr Instance()
    {
        if (m_instance == null)
        {
            m_instance = new SynthesisMgr();
            // This class is not a MonoBehaviour, so Unity never calls Awake and Instance has to
            // call it.
            m_instance.Awake();
        }
		return m_instance;
    }

    void Awake()
    {
		// Replaces the empty dictionary from the field initializer with the table's data.
		m_data = Singleton<ProtoManager>.instance.ProtoSynthesisTable.get ();

	}


	public Protosynthesis GetSynthesisInfo(int sID)
	{
		if(m_data.ContainsKey(sID))
		{
			return m_data[sID];
		}
		return null;
	}

	public bool Has(int id)
	{
		return m_data.ContainsKey (id);
	}
}

/*
 * Collects compound items, rejecting any whose BookID is already present; Compounds returns a new
 * array copy on each read.
 */
using System.Collections.Generic;

namespace Cyrivan.CompoundSystem
{
	public class CompoundTable 
	{
		public CompoundItem[] Compounds { get{ return m_compoundList.ToArray(); }}


		private List<CompoundItem> m_compoundList = new List<CompoundItem>();

		public bool AddItem(CompoundItem item)
		{
			for (int i = 0; i < m_compoundList.Count; ++i)
			{
				if (item.BookID == m_compoundList[i].BookID)
				{
					return false;		
				}
			}
			
			m_compoundList.Add(item);

			return true;
		}
	}
}

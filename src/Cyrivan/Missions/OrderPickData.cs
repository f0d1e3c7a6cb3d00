/*
 * Carries the result of one NPC pick: the NPC's order data, plus an optional description and
 * requirement for the personal side and for the organization side.
 */
using UnityEngine;

namespace Cyrivan.Missions
{
	public class OrderPickData{
		public NpcOrderData		npcData;
		public ReqDescSubData	npcRdsData;
		public RequirementData	npcReqData;

		public OrganizationOrderData	orgData;
		public ReqDescNpcSubData		orgRdnsData;
		public RequirementData			orgReqData;

		public OrderPickData(NpcOrderData npcData, ReqDescSubData npcRdsData, RequirementData npcReqData,
		                     OrganizationOrderData orgData, ReqDescNpcSubData orgRdnsData, RequirementData orgReqData){

			this.npcData = npcData;
			this.npcRdsData = npcRdsData;
			this.npcReqData = npcReqData;

			this.orgData = orgData;
			this.orgRdnsData = orgRdnsData;
			this.orgReqData = orgReqData;
		}

		/// <summary>
		/// Both ids are read from npcData, so it must be set. OrgId is the NPC's organization even
		/// when orgData is null.
		/// </summary>
		public int NpcId{get{return npcData.npcId;}}
		public int OrgId{get{return npcData.orgId;}}
		public bool IsPersonal{get{return npcRdsData != null && orgRdnsData == null;}}
		public bool IsOrg{get{return npcRdsData == null && orgRdnsData != null;}}
		public bool IsPersonalAndOrg{get{return npcRdsData != null && orgRdnsData != null;}}
	}
}

/*
 * Lays out the blueprint notebook as a sequence of pages and tracks which blueprints it holds.
 * Each blueprint is a list of pictures filling one or two pages each, and a two-page picture must
 * start on an even page, so the layout inserts a blank picture (id -1) whenever the running index
 * is odd. Start content is laid out by SortStartContent, learned blueprints are appended after it
 * by AddLearnedBlueprint, and GetShowData expands everything into one entry per page. Only learned
 * ids and the unlock map are saved, not the start content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.NotebookSystem
{
    public class BlueprintBook
    {
        /// <summary>
        /// Page index where the next learned blueprint begins, equal to the number of pages laid
        /// out so far.
        /// </summary>
        public int currentWritePageIndex;
        public int recentIndex = -1;

        public List<BlueprintBookItem> startContent = new List<BlueprintBookItem>();
        public List<BlueprintBookItem> learnedContent = new List<BlueprintBookItem>();

        /// <summary>
        /// Shared entry that GetShowData returns for each blank filler page.
        /// </summary>
        public BlueprintBookShowData emptyPage = new BlueprintBookShowData(-1, -1);


        /// <summary>
        /// Saved, loaded and cleared with the learned content; this class does not read its keys or
        /// lists.
        /// </summary>
        public Dictionary<int, List<int>> unLockDic = new Dictionary<int, List<int>>();

        public BlueprintBook()
        {
        }

        /// <summary>
        /// Lays out start content from page 0 and inserts blank fillers in place. Example: at index
        /// 3, a two-page picture gets a blank at page 3, fills pages 4 and 5, and leaves the index
        /// at 6.
        /// </summary>
        public void SortStartContent()
        {
            int index = 0;
            for (int k = 0; k < startContent.Count; k++)
            {
                var e = startContent[k];
                for (int i = 0; i < e.picList.Count; i++)
                {
                    if (e.picList[i].GetPageCount() == 2)
                    {
                        if (index % 2 != 0)
                        {
                            e.picList.Insert(i, new BlueprintBookItemPic(-1));
                            // Steps past the inserted blank so the two-page picture is not handled
                            // a second time.
                            i++;
                            index++;
                        }
                        index += 2;
                    }
                    else if (e.picList[i].GetPageCount() == 1)
                    {
                        index += 1;
                    }
                    else
                    {
                        Debug.LogError("no page count pic! CreationId:" + e.creationId);
                    }
                }
            }
            currentWritePageIndex = index;
        }

        public bool HasLearnedBlueprint(int creationId)
        {
            if (startContent.Find(it => it.creationId == creationId) != null
                || learnedContent.Find(it => it.creationId == creationId) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false for a duplicate or an unknown creation id. Otherwise it lays out the
        /// pictures from currentWritePageIndex with the same even-page rule as SortStartContent and
        /// appends the blueprint.
        /// </summary>
        public bool AddLearnedBlueprint(int creationId)
        {
            if (HasLearnedBlueprint(creationId))
            {
                return false;
            }
            int index = currentWritePageIndex;
            var bd = BlueprintData.GetRefData(creationId);
            if (bd == null)
            {
                Debug.LogError("AddLearnedBlueprint: creationId error! " + creationId);
                return false;
            }
            List<BlueprintBookItemPic> bbiList = new List<BlueprintBookItemPic>();
            foreach (var pic in bd.picIdLIst)
            {
                bbiList.Add(new BlueprintBookItemPic(pic));
            }
            var newItem = new BlueprintBookItem(bd.id, bbiList);
            for (int i = 0; i < newItem.picList.Count; i++)
            {
                if (newItem.picList[i].GetPageCount() == 2)
                {
                    if (index % 2 != 0)
                    {
                        newItem.picList.Insert(i, new BlueprintBookItemPic(-1));
                        i++;
                        index++;
                    }
                    index += 2;
                }
                else if (newItem.picList[i].GetPageCount() == 1)
                {
                    index += 1;
                }
                else
                {
                    Debug.LogError("no page count pic! CreationId:" + newItem.creationId);
                }
            }
            learnedContent.Add(newItem);
            currentWritePageIndex = index;
            return true;
        }

        /// <summary>
        /// Returns one entry per page in layout order: a two-page picture appears twice as the same
        /// object, a one-page picture once, and a blank as emptyPage. Pictures with any other page
        /// count add nothing.
        /// </summary>
        public List<BlueprintBookShowData> GetShowData()
        {
            List<BlueprintBookShowData> returnList = new List<BlueprintBookShowData>();
            foreach (var bbi in startContent)
            {
                var cctId = bbi.creationId;
                foreach (var pic in bbi.picList)
                {
                    if (pic.picId != -1)
                    {
                        var data = new BlueprintBookShowData(cctId, pic.picId);
                        if (pic.GetPageCount() == 2)
                        {
                            returnList.Add(data);
                            returnList.Add(data);
                        }
                        else if (pic.GetPageCount() == 1)
                        {
                            returnList.Add(data);
                        }
                    }
                    else
                    {
                        returnList.Add(emptyPage);
                    }
                }
            }
            foreach (var bbi in learnedContent)
            {
                var cctId = bbi.creationId;
                foreach (var pic in bbi.picList)
                {
                    if (pic.picId != -1)
                    {
                        var data = new BlueprintBookShowData(cctId, pic.picId);
                        if (pic.GetPageCount() == 2)
                        {
                            returnList.Add(data);
                            returnList.Add(data);
                        }
                        else if (pic.GetPageCount() == 1)
                        {
                            returnList.Add(data);
                        }
                    }
                    else
                    {
                        returnList.Add(emptyPage);
                    }
                }
            }
            return returnList;
        }

        public void TestShow()
        {
            int i = 0;
            foreach (var data in GetShowData())
            {
                Debug.Log(i + ": " + data);
                ++i;
            }
        }

        /// <summary>
        /// Learned blueprints are rebuilt through AddLearnedBlueprint rather than restored
        /// directly, so the layout continues from the end of start content.
        /// SortStartContent must have run first.
        /// </summary>
        public void Deserialize(int version, System.IO.BinaryReader r)
        {
            learnedContent = new List<BlueprintBookItem>();
            // Learned content was just emptied, so this count covers start-content pages only.
            currentWritePageIndex = GetShowData().Count;
            int tempRefLength = r.ReadInt32();
            for (int i = 0; i < tempRefLength; i++)
            {
                // Ids that are duplicates or have no BlueprintData row are dropped.
                this.AddLearnedBlueprint(r.ReadInt32());
            }
            unLockDic = new Dictionary<int, List<int>>();
            tempRefLength = r.ReadInt32();
            for (int i = 0; i < tempRefLength; i++)
            {
                var key = r.ReadInt32();
                int count = r.ReadInt32();
                List<int> unlockList = new List<int>();
                for (int j = 0; j < count; j++)
                {
                    unlockList.Add(r.ReadInt32());
                }
                unLockDic.Add(key, unlockList);
            }
        }

        public void Serialize(System.IO.BinaryWriter w)
        {
            // Writes learned ids in page order, then each unlock entry as key, count and values,
            // matching the read order in Deserialize.
            var tempRef = learnedContent;
            w.Write(tempRef.Count);
            foreach (var a in tempRef)
            {
                w.Write(a.creationId);
            }
            w.Write(unLockDic.Keys.Count);
            foreach (var key in unLockDic)
            {
                w.Write(key.Key);
                w.Write(key.Value.Count);
                foreach (var i in key.Value)
                {
                    w.Write(i);
                }
            }
        }

        /// <summary>
        /// Keeps the start content and moves the write index back to its end.
        /// </summary>
        public void ClearContent()
        {
            learnedContent = new List<BlueprintBookItem>();
            currentWritePageIndex = GetShowData().Count;
            unLockDic = new Dictionary<int, List<int>>();
        }
    }

    public class BlueprintBookItem
    {
        public int creationId;
        public List<BlueprintBookItemPic> picList;

        public BlueprintBookItem(int creationId, List<BlueprintBookItemPic> picList)
        {
            this.creationId = creationId;
            this.picList = picList;
        }

        public bool IsEmpty()
        {
            // A negative creation id marks an empty item.
            return creationId < 0;
        }
    }

    public class BlueprintBookItemPic
    {
        /// <summary>
        /// -1 marks a blank filler inserted to align a two-page picture.
        /// </summary>
        public int picId;

        public BlueprintBookItemPic(int picId)
        {
            this.picId = picId;
        }

        public int GetPageCount()
        {
            return BlueprintPicData.GetPageCount(picId);
        }
    }

    public class BlueprintBookShowData
    {
        public int creationId;
        public int picId;

        public BlueprintBookShowData(int creationId, int picId)
        {
            this.creationId = creationId;
            this.picId = picId;
        }

        public override string ToString()
        {
            // Formats the entry as "creationId,picId_pageCount".
            return this.creationId + "," + this.picId + "_" + BlueprintPicData.GetPageCount(picId);
        }
    }
}

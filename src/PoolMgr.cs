/*
 * Holds note controllers for reuse in one shared list, reached through the lazily created
 * Instance. Notes are added with ReturnNoteToPool and taken out by type with GetNoteFromPool,
 * which removes the first match it finds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


    public class PoolMgr:PoolMgrInterface
    {
        //池管理单例
        static PoolMgr m_Instance;
        //All Note
        private List<NoteControllerBase> List_Subpool = new List<NoteControllerBase>();

        //实例化单例
        public static PoolMgr Instance()
        {
            if (m_Instance == null)
            {
                m_Instance = new PoolMgr();
            }
            return m_Instance;
        }

        /// <summary>
        /// 存储GameObject到池里面
        /// </summary>
        /// <param name="note">音符</param>
        public void ReturnNoteToPool(NoteControllerBase note)
        {
            // The Contains check means a note already in the pool is not added twice.
            if (!List_Subpool.Contains(note))
            {
                List_Subpool.Add(note);
            }
        }
    public NoteControllerBase GetNoteFromPool(int GoType)
    {
        // A linear scan in insertion order returns the earliest returned note of the requested
        // type.
        for (int i = 0; i < List_Subpool.Count; i++)
        {
            if (List_Subpool[i].GOType == GoType)
            {
                NoteControllerBase note = List_Subpool[i];
                List_Subpool.Remove(note);
                return note;
            }
        }
        // null means no pooled note of that type, so the caller must create one.
        return null;
    }
    }

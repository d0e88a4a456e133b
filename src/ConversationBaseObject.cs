/*
 * Data records for conversations: a base holding an integer ID, and an actor type that adds a
 * name, player flag, model prefab path and name visibility, all settable only from inside the
 * classes.
 */
using UnityEngine;

public class ConversationBaseObject {
    public ConversationBaseObject(int id) {
        ID = id;
    }

	public int ID {
		get;
		private set;
	}

    public override string ToString() {
        return "ID:" + ID;
    }
}

public class ActorObject : ConversationBaseObject {
    public ActorObject(int id, string name, bool isPlayer, string modelPrefabPath, bool isActorNameVisible): base(id) {
        Name = name;
        IsPlayer = isPlayer;
        ModelPrefabPath = modelPrefabPath;
        IsActorNameVisible = isActorNameVisible;
    }

    public string Name {
        get;
        private set;
    }

    public bool IsPlayer {
        get;
        private set;
    }

    public string ModelPrefabPath {
        get;
        private set;
    }

    public bool IsActorNameVisible {
        get;
        private set;
    }

    /// <summary>
    /// No constructor argument sets IsDead, so it starts false.
    /// </summary>
    public bool IsDead {
        get;
        private set;
    }

    /// <summary>
    /// Leaves out IsActorNameVisible and IsDead.
    /// </summary>
    public override string ToString() {
        return base.ToString() + ", Name:" + Name + ", IsPlayer:" + IsPlayer + ", ModelPrefabPath:" + ModelPrefabPath;
    }
}

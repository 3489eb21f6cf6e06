using System;
using System.Threading;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Services.Store
{
    /// <summary>
    /// Правило дозагрузки: по связям типа LinkType в направлении Direction на глубину Depth
    /// </summary>
    public class ItemReaderRequestFollowLinks
    {
        /// <summary>
        /// Все дочерние элементы (по отношению владения на любую глубину)
        /// </summary>
        public static ItemReaderRequestFollowLinks[] AllChilds
        {
            get { return new[] { new ItemReaderRequestFollowLinks(CommonLinks.Own, LinkDirection.Forward, int.MaxValue) }; }
        }

        /// <summary>
        /// Все дочерние элементы и элементы, на которые они ссылаются
        /// </summary>
        public static ItemReaderRequestFollowLinks[] AllChildsWithReferences
        {
            get
            {
                return new[]
                {
                    new ItemReaderRequestFollowLinks(CommonLinks.Own, LinkDirection.Forward, int.MaxValue),
                    new ItemReaderRequestFollowLinks(CommonLinks.Reference, LinkDirection.Forward, 1)
                };
            }
        }

        public ItemReaderRequestFollowLinks(LinkType linkType, LinkDirection direction, int depth)
        {
            LinkType = linkType;
            Direction = direction;
            Depth = depth;
        }

        public LinkType LinkType { get; private set; }

        public LinkDirection Direction { get; private set; }

        public int Depth { get; private set; }

        public override string ToString()
        {
            return string.Format("{0} {1} {2}", LinkType, Direction, Depth);
        }
    }

    /// <summary>
    /// Запрос загрузки элементов из хранилища
    /// </summary>
    public class ItemReaderRequest
    {
        public ItemReaderRequest(ItemInstance[] items)
            : this(items, null)
        {
        }

        public ItemReaderRequest(ItemInstance[] items, ItemReaderRequestFollowLinks[] followLinks)
        {
            Items = items;
            FollowLinks = followLinks;
            State = ItemReaderRequestState.Created;
        }

        public ItemInstance[] Items { get; private set; }

        public ItemReaderRequestFollowLinks[] FollowLinks { get; private set; }

        public ItemReaderRequestState State { get; set; }

        /// <summary>
        /// Сигнал окончания первой стадии (элементы загружены); null, если ждать нечего
        /// </summary>
        public EventWaitHandle FirstStageCompletedEvent { get; set; }

        /// <summary>
        /// Ошибка хранилища при выполнении запроса
        /// </summary>
        public Exception Error { get; set; }

        /// <summary>
        /// Действие после выполнения запроса
        /// </summary>
        public Action<ItemReaderRequest> PostAction { get; set; }

        public void CallPostAction()
        {
            State = ItemReaderRequestState.Completed;
            var postAction = PostAction;
            PostAction = null;
            if (postAction != null)
                postAction(this);
        }
    }
}

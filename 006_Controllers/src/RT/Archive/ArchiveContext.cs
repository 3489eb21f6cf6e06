using System;
using System.Collections;

using Controllers.Configuration;
using FB;
using SelbeLia.Common.Logging;
using System.Collections.Generic;

namespace Controllers.RT.Archive
{
	/// <summary>
	/// архивный контекст
	/// </summary>
	public class ArchiveContext
	{
		// список архивных блоков
		private ArrayList _blocks = new ArrayList();

		/// <summary>
		/// This holds the newest block time seen, and it stays default until a block is parsed.
		/// </summary>
		private DateTime _lastTimeMark;

		private LoggerHlp _archiveLogger;


		/// <summary>
		/// инициализация объекта архивного контекста
		/// </summary>
		public ArchiveContext(LoggerHlp logger, ReadArchiveFlags flags, ControllerDriver driver)
		{
			_archiveLogger = logger;
			_flags = flags;
			_driver = driver;
		}


		/// <summary>
		/// метка времени блоков контекста
		/// </summary>
		public DateTime LastTimeMark
		{
			get {return _lastTimeMark;}
		}

		/// <summary>
		/// заполнение архивного контекста
		/// </summary>
		public void FillUp(byte[] context)
		{
			// Blocks are read back to back until the buffer is used up. A short or truncated
			// buffer makes BitConverter throw.
			int itemStart = 0;
			while ( itemStart < context.Length )
			{
				ArchiveBlock block = new ArchiveBlock(context, ref itemStart, _flags, _archiveLogger, _driver);
				if (block.Time > _lastTimeMark)
					_lastTimeMark = block.Time;

				_blocks.Add(block);
			}
		}


		/// <summary>
		/// передача данных архивного буфера значениям пинов контроллера в глобальной группе.
		/// </summary>
		public void WorkUp(List<ItemDef> pins, ControllerConfig config, bool checkDeadband)
		{
			// Blocks are handed on in buffer order, and each pin's time check is measured against
			// earlier blocks.
			foreach (ArchiveBlock block in _blocks)
				block.WorkUp(pins, config, checkDeadband);
		}

        private readonly ReadArchiveFlags _flags;
	    private readonly ControllerDriver _driver;
	}
}

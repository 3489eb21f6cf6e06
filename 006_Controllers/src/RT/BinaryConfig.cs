/*
 * Turns a ControllerConfig into cached binary images: a main image, an optional reserve image for
 * redundancy, and a 16-byte version ID. The first getter that finds its field empty builds them,
 * and every access to these arrays goes through lock(this).
 */
using System;
using SelbeLia.Hlp;
using Controllers.Configuration;
using SelbeLiaLib;
using System.IO;
using SelbeLia.Common;

namespace Controllers.RT
{
	public class BinaryConfig
	{
		private readonly bool _useRedundancy;
		private ControllerConfig _config;
		private byte[] _mainConfig;
		private byte[] _reservConfig;
		private byte[] _configVersionID;
		private readonly ITreeItemHlp _controllerItem;

        public BinaryConfig(ITreeItemHlp controllerItem, ControllerConfig config, bool useRedundancy)
		{
            _controllerItem = controllerItem;
            _config = config;
            _useRedundancy = useRedundancy;
		}

		public byte[] ConfigVersionID
		{
			get
            {
                lock (this)
                {
                    if (_configVersionID == null) StoreConfig();
                    return _configVersionID;
                }
            }
		}

		public byte[] MainConfig
		{
			get 
            {
                lock (this)
                {
                    if (_mainConfig == null) StoreConfig();
                    return _mainConfig;
                }
            }
		}

		public byte[] ReservConfig
		{
			get 
            {
                lock (this)
                {
                    // Without redundancy StoreConfig never sets this field, so each read rebuilds
                    // the main image and still returns null.
                    if (_reservConfig == null) StoreConfig();
                    return _reservConfig;
                }
            }
		}

		public ControllerConfig Config
		{
			get { return _config; }
		}

		public void StoreConfig()
		{
			lock (this)
			{
				MemoryStream stream = new MemoryStream();
				BinaryWriter bw = new BinaryWriter(stream);
				this.Config.WriteBinaryConfig(bw, true);
				bw.Flush();
				_mainConfig = stream.ToArray();
				_configVersionID = new byte[16];
				// The version ID is bytes 8 to 23 of the main image, so the image must be at least
				// 24 bytes long or Array.Copy throws.
				Array.Copy(_mainConfig, 8, _configVersionID, 0, 16);

				if (_useRedundancy)
				{
					stream = new MemoryStream();
					bw = new BinaryWriter(stream);
					// The reserve image is the same configuration written with
					// MainControllerConfigTask false; the flag is set back to true afterwards.
					this.Config.RedundancyTask.MainControllerConfigTask = false;
					this.Config.WriteBinaryConfig(bw, true);
					this.Config.RedundancyTask.MainControllerConfigTask = true;
					bw.Flush();
					_reservConfig = stream.ToArray();
					// Overwrites bytes 8 to 23 of the reserve image with the main image's ID, so
					// both images carry the same version ID.
					Array.Copy(_configVersionID, 0, _reservConfig, 8, 16);
				}
			}
		}

		public void ResetConfig()
		{
            // The new configuration is built from the project outside the lock; only the swap and
            // the rebuild of the images run under it.
            ControllerConfig controllerConfig = new ControllerConfig();
            controllerConfig.Controller = (IMSController)((ITreeObjectHlp)_controllerItem).FBObject;
            controllerConfig.CreateFromProject(((ITreeObjectHlp)_controllerItem).Project.Project, 0);

			lock (this)
			{
				_config = controllerConfig;				
				this.StoreConfig();
			}
		}
	}
}

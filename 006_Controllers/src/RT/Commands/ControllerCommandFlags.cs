/*
 * Declares data request kinds, command lifecycle states, reply check results and the interface a
 * provider implements to give a ControllerDriver its next command and priority and to learn of its
 * stage changes.
 */
using System;

namespace Controllers.RT.Commands
{
    /// <summary>
    /// Numbering starts at 1, so later members take 2, 3 and 4, each fitting in one byte.
    /// </summary>
    public enum GetDataRequestType : byte
    {
        gdrtGetSystemInfoKey = 1,
        gdrtGetTargetPlatformName,
        gdrtGetTargetPlatformId,
        gdrtGetFeatures
    }

    public enum CommandState { ReadyForStart, Executing, Completed }

    public enum ReplyStatus
    {
        OK,
        ZeroLength,
        WrongLength,
        WrongDeviceNum,
        WrongCommand,
        WrongSubCommand,
        WrongCRC,
        CustomError,
    }

    public enum EControllerDriverStage
    {
        EndReadingCycle
    }

    public interface IControllerCommandProvider
    {
        void OnDriverStageChanged(ControllerDriver driver, EControllerDriverStage stage);
        int GetCommandPriority(ControllerDriver driver);
        ControllerCommand GetNextCommand(ControllerDriver driver);
    }
}

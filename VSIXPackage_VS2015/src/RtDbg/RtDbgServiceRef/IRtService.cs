namespace RtDbg.RtDbgServiceRef
    {
	using System;
	using System.ServiceModel;
    using System.CodeDom.Compiler;

    /// <summary>
    /// Service Contract for RT-DBG Service (for SDK Monitor Plugin)
    /// </summary>
    [GeneratedCodeAttribute ("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute (Namespace="http://RennoLix.RtRemoteDebug.Rtx64Dbg", ConfigurationName="RtDbgServiceRef.IRtService")]
    internal interface IRtService
        {
		[OperationContractAttribute (Action="http://RennoLix.RtRemoteDebug.Rtx64Dbg/IRtService/RtDbgGetRtxVersion", ReplyAction="http://RennoLix.RtRemoteDebug.Rtx64Dbg/IRtService/RtDbgGetRtxVersionResponse")]
		string RtDbgGetRtxVersion ();
		
		[OperationContractAttribute (Action="http://RennoLix.RtRemoteDebug.Rtx64Dbg/IRtService/RtDbgGetSubsystemState", ReplyAction="http://RennoLix.RtRemoteDebug.Rtx64Dbg/IRtService/RtDbgGetSubsystemStateResponse")]
		string RtDbgGetSubsystemState ();
		
		[OperationContractAttribute (Action="http://RennoLix.RtRemoteDebug.Rtx64Dbg/IRtService/RtDbgEnumProcess", ReplyAction="http://RennoLix.RtRemoteDebug.Rtx64Dbg/IRtService/RtDbgEnumProcessResponse")]
		RtProcesses [] RtDbgEnumProcess ();
        }
    }

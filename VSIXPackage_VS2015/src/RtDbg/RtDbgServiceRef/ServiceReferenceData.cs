namespace RtDbg.RtDbgServiceRef {
    
    
    #pragma warning disable 1591

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RtProcesses", Namespace="http://schemas.datacontract.org/2004/07/RtRemoteDebug")]
    internal class RtProcesses : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IsDebuggedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IsExitHandlerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IsRtkProcessField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ulong ProcessAffinityMaskField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint ProcessIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProcessNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UseLocalMemoryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int FlagsField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int IsDebugged {
            get {
                return this.IsDebuggedField;
            }
            set {
                if ((this.IsDebuggedField.Equals(value) != true)) {
                    this.IsDebuggedField = value;
                    this.RaisePropertyChanged("IsDebugged");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int IsExitHandler {
            get {
                return this.IsExitHandlerField;
            }
            set {
                if ((this.IsExitHandlerField.Equals(value) != true)) {
                    this.IsExitHandlerField = value;
                    this.RaisePropertyChanged("IsExitHandler");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int IsRtkProcess {
            get {
                return this.IsRtkProcessField;
            }
            set {
                if ((this.IsRtkProcessField.Equals(value) != true)) {
                    this.IsRtkProcessField = value;
                    this.RaisePropertyChanged("IsRtkProcess");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal ulong ProcessAffinityMask {
            get {
                return this.ProcessAffinityMaskField;
            }
            set {
                if ((this.ProcessAffinityMaskField.Equals(value) != true)) {
                    this.ProcessAffinityMaskField = value;
                    this.RaisePropertyChanged("ProcessAffinityMask");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal uint ProcessId {
            get {
                return this.ProcessIdField;
            }
            set {
                if ((this.ProcessIdField.Equals(value) != true)) {
                    this.ProcessIdField = value;
                    this.RaisePropertyChanged("ProcessId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string ProcessName {
            get {
                return this.ProcessNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ProcessNameField, value) != true)) {
                    this.ProcessNameField = value;
                    this.RaisePropertyChanged("ProcessName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int UseLocalMemory {
            get {
                return this.UseLocalMemoryField;
            }
            set {
                if ((this.UseLocalMemoryField.Equals(value) != true)) {
                    this.UseLocalMemoryField = value;
                    this.RaisePropertyChanged("UseLocalMemory");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Flags {
            get {
                return this.FlagsField;
            }
            set {
                if ((this.FlagsField.Equals(value) != true)) {
                    this.FlagsField = value;
                    this.RaisePropertyChanged("Flags");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
namespace RtDbg.RtDbgServiceRef {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class RtServiceClient : System.ServiceModel.ClientBase<IRtService>, IRtService {
        
        public RtServiceClient() {
        }
        
        public RtServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RtServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RtServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RtServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string RtDbgGetRtxVersion() {
            return base.Channel.RtDbgGetRtxVersion();
        }
        
        public string RtDbgGetSubsystemState() {
            return base.Channel.RtDbgGetSubsystemState();
        }
        
        public RtProcesses[] RtDbgEnumProcess() {
            return base.Channel.RtDbgEnumProcess();
        }
    }
}

/*
 * Holds a single chosen alternative of a request choice. Each select method stores its argument in
 * that alternative's value field, raises that alternative's flag and lowers the flags of the other
 * alternatives it names. Each is...Selected method reports one of those flags. The flags are the
 * only state the two kinds of method share, so callers select first and query afterwards, and the
 * queries never look at the value fields. A new selection replaces the old one only through the
 * flags: the previous alternative's value field keeps its reference. The partial class implements
 * IASN1PreparedElement from the org.bn library imported here.
 */
using org.bn.attributes;
using org.bn.coders;
using org.bn;

namespace MMS_ASN1_Model {
	public partial class ConfirmedServiceRequest : IASN1PreparedElement
	{
		
			/// <summary>
			/// Makes defineScatteredAccess the chosen alternative. Nothing is checked, so the call
			/// cannot fail. A null val is stored as is, and the alternative is still marked
			/// selected, so isDefineScatteredAccessSelected-style queries would report true with no
			/// value behind it.
			/// </summary>
			public void selectDefineScatteredAccess(DefineScatteredAccess_Request val)
			{
				// The payload is stored before any flag changes. The field is overwritten
				// unconditionally, so calling this twice keeps only the second argument.
				this.defineScatteredAccess_ = val;
				// Raising this flag is what makes the choice visible to the query methods. Without
				// it the stored value would sit in its field but no query would report it as
				// selected.
				this.defineScatteredAccess_selected = true;
				// Lowers the flag of every other alternative named here. Among these flags only
				// defineScatteredAccess stays raised, which is the one-of-many rule of the choice.
				// This flag is absent from the list, so setting it first is not undone. Only flags
				// are cleared, not value fields. Example: after
				// selectGetScatteredAccessAttributes(a) then selectDefineScatteredAccess(b),
				// isGetScatteredAccessAttributesSelected() returns false while
				// getScatteredAccessAttributes_ still refers to a.
				this.status_selected = false;this.getNameList_selected = false;this.identify_selected = false;this.rename_selected = false;this.read_selected = false;this.write_selected = false;this.getVariableAccessAttributes_selected = false;this.defineNamedVariable_selected = false;this.getScatteredAccessAttributes_selected = false;this.deleteVariableAccess_selected = false;this.defineNamedVariableList_selected = false;this.getNamedVariableListAttributes_selected = false;this.deleteNamedVariableList_selected = false;this.defineNamedType_selected = false;this.getNamedTypeAttributes_selected = false;this.deleteNamedType_selected = false;this.input_selected = false;this.output_selected = false;this.takeControl_selected = false;this.relinquishControl_selected = false;this.defineSemaphore_selected = false;this.deleteSemaphore_selected = false;this.reportSemaphoreStatus_selected = false;this.reportPoolSemaphoreStatus_selected = false;this.reportSemaphoreEntryStatus_selected = false;this.initiateDownloadSequence_selected = false;this.downloadSegment_selected = false;this.terminateDownloadSequence_selected = false;this.initiateUploadSequence_selected = false;this.uploadSegment_selected = false;this.terminateUploadSequence_selected = false;this.requestDomainDownload_selected = false;this.requestDomainUpload_selected = false;this.loadDomainContent_selected = false;this.storeDomainContent_selected = false;this.deleteDomain_selected = false;this.getDomainAttributes_selected = false;this.createProgramInvocation_selected = false;this.deleteProgramInvocation_selected = false;this.start_selected = false;this.stop_selected = false;this.resume_selected = false;this.reset_selected = false;this.kill_selected = false;this.getProgramInvocationAttributes_selected = false;this.obtainFile_selected = false;this.defineEventCondition_selected = false;this.deleteEventCondition_selected = false;this.getEventConditionAttributes_selected = false;this.reportEventConditionStatus_selected = false;this.alterEventConditionMonitoring_selected = false;this.triggerEvent_selected = false;this.defineEventAction_selected = false;this.deleteEventAction_selected = false;this.getEventActionAttributes_selected = false;this.reportEventActionStatus_selected = false;this.defineEventEnrollment_selected = false;this.deleteEventEnrollment_selected = false;this.alterEventEnrollment_selected = false;this.reportEventEnrollmentStatus_selected = false;this.getEventEnrollmentAttributes_selected = false;this.acknowledgeEventNotification_selected = false;this.getAlarmSummary_selected = false;this.getAlarmEnrollmentSummary_selected = false;this.readJournal_selected = false;this.writeJournal_selected = false;this.initializeJournal_selected = false;this.reportJournalStatus_selected = false;this.createJournal_selected = false;this.deleteJournal_selected = false;this.getCapabilityList_selected = false;this.fileOpen_selected = false;this.fileRead_selected = false;this.fileClose_selected = false;this.fileRename_selected = false;this.fileDelete_selected = false;this.fileDirectory_selected = false;this.additionalService_selected = false;this.getDataExchangeAttributes_selected = false;this.exchangeData_selected = false;this.defineAccessControlList_selected = false;this.getAccessControlListAttributes_selected = false;this.reportAccessControlledObjects_selected = false;this.deleteAccessControlList_selected = false;this.changeAccessControl_selected = false;
				
			}
		
		
		
			/// <summary>
			/// Answers whether getScatteredAccessAttributes is the current alternative. Callers can
			/// use it to decide which value field is meaningful before reading one.
			/// </summary>
			public bool isGetScatteredAccessAttributesSelected()
			{
				// Reads the flag alone. True means the matching select ran after any competing
				// select, not that the stored value is non-null, since the select method accepts
				// null.
				return this.getScatteredAccessAttributes_selected;
			}
			/// <summary>
			/// Switches the choice to getScatteredAccessAttributes, following the same store,
			/// raise, then lower sequence as the other select methods. A null val is accepted and
			/// still counts as a selection.
			/// </summary>
			public void selectGetScatteredAccessAttributes(GetScatteredAccessAttributes_Request val)
			{
				// Replaces whatever request object this alternative held before. Earlier calls to
				// this method leave no trace once this assignment runs.
				this.getScatteredAccessAttributes_ = val;
				// Marks this alternative as chosen. isGetScatteredAccessAttributesSelected returns
				// true from here until another select method lowers the flag.
				this.getScatteredAccessAttributes_selected = true;
				// Clears the other named alternatives' flags, including defineScatteredAccess, so
				// the two scattered-access selections displace each other. Example:
				// selectDefineScatteredAccess(x) followed by this call leaves
				// defineScatteredAccess_selected false and this flag true, while
				// defineScatteredAccess_ still holds x.
				this.status_selected = false;this.getNameList_selected = false;this.identify_selected = false;this.rename_selected = false;this.read_selected = false;this.write_selected = false;this.getVariableAccessAttributes_selected = false;this.defineNamedVariable_selected = false;this.defineScatteredAccess_selected = false;this.deleteVariableAccess_selected = false;this.defineNamedVariableList_selected = false;this.getNamedVariableListAttributes_selected = false;this.deleteNamedVariableList_selected = false;this.defineNamedType_selected = false;this.getNamedTypeAttributes_selected = false;this.deleteNamedType_selected = false;this.input_selected = false;this.output_selected = false;this.takeControl_selected = false;this.relinquishControl_selected = false;this.defineSemaphore_selected = false;this.deleteSemaphore_selected = false;this.reportSemaphoreStatus_selected = false;this.reportPoolSemaphoreStatus_selected = false;this.reportSemaphoreEntryStatus_selected = false;this.initiateDownloadSequence_selected = false;this.downloadSegment_selected = false;this.terminateDownloadSequence_selected = false;this.initiateUploadSequence_selected = false;this.uploadSegment_selected = false;this.terminateUploadSequence_selected = false;this.requestDomainDownload_selected = false;this.requestDomainUpload_selected = false;this.loadDomainContent_selected = false;this.storeDomainContent_selected = false;this.deleteDomain_selected = false;this.getDomainAttributes_selected = false;this.createProgramInvocation_selected = false;this.deleteProgramInvocation_selected = false;this.start_selected = false;this.stop_selected = false;this.resume_selected = false;this.reset_selected = false;this.kill_selected = false;this.getProgramInvocationAttributes_selected = false;this.obtainFile_selected = false;this.defineEventCondition_selected = false;this.deleteEventCondition_selected = false;this.getEventConditionAttributes_selected = false;this.reportEventConditionStatus_selected = false;this.alterEventConditionMonitoring_selected = false;this.triggerEvent_selected = false;this.defineEventAction_selected = false;this.deleteEventAction_selected = false;this.getEventActionAttributes_selected = false;this.reportEventActionStatus_selected = false;this.defineEventEnrollment_selected = false;this.deleteEventEnrollment_selected = false;this.alterEventEnrollment_selected = false;this.reportEventEnrollmentStatus_selected = false;this.getEventEnrollmentAttributes_selected = false;this.acknowledgeEventNotification_selected = false;this.getAlarmSummary_selected = false;this.getAlarmEnrollmentSummary_selected = false;this.readJournal_selected = false;this.writeJournal_selected = false;this.initializeJournal_selected = false;this.reportJournalStatus_selected = false;this.createJournal_selected = false;this.deleteJournal_selected = false;this.getCapabilityList_selected = false;this.fileOpen_selected = false;this.fileRead_selected = false;this.fileClose_selected = false;this.fileRename_selected = false;this.fileDelete_selected = false;this.fileDirectory_selected = false;this.additionalService_selected = false;this.getDataExchangeAttributes_selected = false;this.exchangeData_selected = false;this.defineAccessControlList_selected = false;this.getAccessControlListAttributes_selected = false;this.reportAccessControlledObjects_selected = false;this.deleteAccessControlList_selected = false;this.changeAccessControl_selected = false;
				
			}
		
		
		
			/// <summary>
			/// Tells whether deleteVariableAccess is the active alternative. The answer stays true
			/// only until some other select method runs.
			/// </summary>
			public bool isDeleteVariableAccessSelected()
			{
				// Returns the stored flag directly, with no check of deleteVariableAccess_, so a
				// selection made with a null request still reads as selected.
				return this.deleteVariableAccess_selected;
			}
			/// <summary>
			/// Chooses deleteVariableAccess as the single alternative of this request. The argument
			/// is taken without validation, and the previously chosen alternative is dropped only
			/// by having its flag lowered.
			/// </summary>
			public void selectDeleteVariableAccess(DeleteVariableAccess_Request val)
			{
				// Stores the request by reference. Later changes the caller makes to the same
				// object are seen through this field.
				this.deleteVariableAccess_ = val;
				// Sets the flag that the query method returns. A repeated call simply keeps it
				// true and swaps the stored value.
				this.deleteVariableAccess_selected = true;
				// Turns off the flags of the other alternatives it names, leaving
				// deleteVariableAccess the only raised one among them. Example:
				// selectDeleteVariableAccess(a) then selectDefineNamedVariableList(b) ends with
				// this alternative's flag false again, yet deleteVariableAccess_ still refers to
				// a.
				this.status_selected = false;this.getNameList_selected = false;this.identify_selected = false;this.rename_selected = false;this.read_selected = false;this.write_selected = false;this.getVariableAccessAttributes_selected = false;this.defineNamedVariable_selected = false;this.defineScatteredAccess_selected = false;this.getScatteredAccessAttributes_selected = false;this.defineNamedVariableList_selected = false;this.getNamedVariableListAttributes_selected = false;this.deleteNamedVariableList_selected = false;this.defineNamedType_selected = false;this.getNamedTypeAttributes_selected = false;this.deleteNamedType_selected = false;this.input_selected = false;this.output_selected = false;this.takeControl_selected = false;this.relinquishControl_selected = false;this.defineSemaphore_selected = false;this.deleteSemaphore_selected = false;this.reportSemaphoreStatus_selected = false;this.reportPoolSemaphoreStatus_selected = false;this.reportSemaphoreEntryStatus_selected = false;this.initiateDownloadSequence_selected = false;this.downloadSegment_selected = false;this.terminateDownloadSequence_selected = false;this.initiateUploadSequence_selected = false;this.uploadSegment_selected = false;this.terminateUploadSequence_selected = false;this.requestDomainDownload_selected = false;this.requestDomainUpload_selected = false;this.loadDomainContent_selected = false;this.storeDomainContent_selected = false;this.deleteDomain_selected = false;this.getDomainAttributes_selected = false;this.createProgramInvocation_selected = false;this.deleteProgramInvocation_selected = false;this.start_selected = false;this.stop_selected = false;this.resume_selected = false;this.reset_selected = false;this.kill_selected = false;this.getProgramInvocationAttributes_selected = false;this.obtainFile_selected = false;this.defineEventCondition_selected = false;this.deleteEventCondition_selected = false;this.getEventConditionAttributes_selected = false;this.reportEventConditionStatus_selected = false;this.alterEventConditionMonitoring_selected = false;this.triggerEvent_selected = false;this.defineEventAction_selected = false;this.deleteEventAction_selected = false;this.getEventActionAttributes_selected = false;this.reportEventActionStatus_selected = false;this.defineEventEnrollment_selected = false;this.deleteEventEnrollment_selected = false;this.alterEventEnrollment_selected = false;this.reportEventEnrollmentStatus_selected = false;this.getEventEnrollmentAttributes_selected = false;this.acknowledgeEventNotification_selected = false;this.getAlarmSummary_selected = false;this.getAlarmEnrollmentSummary_selected = false;this.readJournal_selected = false;this.writeJournal_selected = false;this.initializeJournal_selected = false;this.reportJournalStatus_selected = false;this.createJournal_selected = false;this.deleteJournal_selected = false;this.getCapabilityList_selected = false;this.fileOpen_selected = false;this.fileRead_selected = false;this.fileClose_selected = false;this.fileRename_selected = false;this.fileDelete_selected = false;this.fileDirectory_selected = false;this.additionalService_selected = false;this.getDataExchangeAttributes_selected = false;this.exchangeData_selected = false;this.defineAccessControlList_selected = false;this.getAccessControlListAttributes_selected = false;this.reportAccessControlledObjects_selected = false;this.deleteAccessControlList_selected = false;this.changeAccessControl_selected = false;
				
			}
		
		
		
			/// <summary>
			/// Reports whether defineNamedVariableList currently holds the choice, based on the
			/// flag maintained by the select methods.
			/// </summary>
			public bool isDefineNamedVariableListSelected()
			{
				// The result reflects only the most recent select call among the alternatives this
				// flag is cleared by. The value field is not consulted.
				return this.defineNamedVariableList_selected;
			}
			/// <summary>
			/// Puts defineNamedVariableList in charge of the choice. It works like the sibling
			/// select methods: store the value, raise its flag, lower the flags of the others.
			/// </summary>
			public void selectDefineNamedVariableList(DefineNamedVariableList_Request val)
			{
				// Overwrites the field unconditionally, so null is stored without complaint and
				// becomes the value of the chosen alternative.
				this.defineNamedVariableList_ = val;
				// After this line isDefineNamedVariableListSelected returns true, even before the
				// other flags are cleared on the next line.
				this.defineNamedVariableList_selected = true;
				// Lowers the competing flags, among them getNamedVariableListAttributes and
				// deleteNamedVariableList, so these list-related alternatives exclude each other.
				// Their value fields keep whatever they held, so reading one after this call
				// returns stale data rather than null.
				this.status_selected = false;this.getNameList_selected = false;this.identify_selected = false;this.rename_selected = false;this.read_selected = false;this.write_selected = false;this.getVariableAccessAttributes_selected = false;this.defineNamedVariable_selected = false;this.defineScatteredAccess_selected = false;this.getScatteredAccessAttributes_selected = false;this.deleteVariableAccess_selected = false;this.getNamedVariableListAttributes_selected = false;this.deleteNamedVariableList_selected = false;this.defineNamedType_selected = false;this.getNamedTypeAttributes_selected = false;this.deleteNamedType_selected = false;this.input_selected = false;this.output_selected = false;this.takeControl_selected = false;this.relinquishControl_selected = false;this.defineSemaphore_selected = false;this.deleteSemaphore_selected = false;this.reportSemaphoreStatus_selected = false;this.reportPoolSemaphoreStatus_selected = false;this.reportSemaphoreEntryStatus_selected = false;this.initiateDownloadSequence_selected = false;this.downloadSegment_selected = false;this.terminateDownloadSequence_selected = false;this.initiateUploadSequence_selected = false;this.uploadSegment_selected = false;this.terminateUploadSequence_selected = false;this.requestDomainDownload_selected = false;this.requestDomainUpload_selected = false;this.loadDomainContent_selected = false;this.storeDomainContent_selected = false;this.deleteDomain_selected = false;this.getDomainAttributes_selected = false;this.createProgramInvocation_selected = false;this.deleteProgramInvocation_selected = false;this.start_selected = false;this.stop_selected = false;this.resume_selected = false;this.reset_selected = false;this.kill_selected = false;this.getProgramInvocationAttributes_selected = false;this.obtainFile_selected = false;this.defineEventCondition_selected = false;this.deleteEventCondition_selected = false;this.getEventConditionAttributes_selected = false;this.reportEventConditionStatus_selected = false;this.alterEventConditionMonitoring_selected = false;this.triggerEvent_selected = false;this.defineEventAction_selected = false;this.deleteEventAction_selected = false;this.getEventActionAttributes_selected = false;this.reportEventActionStatus_selected = false;this.defineEventEnrollment_selected = false;this.deleteEventEnrollment_selected = false;this.alterEventEnrollment_selected = false;this.reportEventEnrollmentStatus_selected = false;this.getEventEnrollmentAttributes_selected = false;this.acknowledgeEventNotification_selected = false;this.getAlarmSummary_selected = false;this.getAlarmEnrollmentSummary_selected = false;this.readJournal_selected = false;this.writeJournal_selected = false;this.initializeJournal_selected = false;this.reportJournalStatus_selected = false;this.createJournal_selected = false;this.deleteJournal_selected = false;this.getCapabilityList_selected = false;this.fileOpen_selected = false;this.fileRead_selected = false;this.fileClose_selected = false;this.fileRename_selected = false;this.fileDelete_selected = false;this.fileDirectory_selected = false;this.additionalService_selected = false;this.getDataExchangeAttributes_selected = false;this.exchangeData_selected = false;this.defineAccessControlList_selected = false;this.getAccessControlListAttributes_selected = false;this.reportAccessControlledObjects_selected = false;this.deleteAccessControlList_selected = false;this.changeAccessControl_selected = false;
				
			}
		
		
		
			/// <summary>
			/// Tells whether the chosen alternative is getNamedVariableListAttributes. Callers
			/// should check this before reading that alternative's value.
			/// </summary>
			public bool isGetNamedVariableListAttributesSelected()
			{
				// Plain flag read. It stays true only until a select method that names this flag
				// in its clearing list is called.
				return this.getNamedVariableListAttributes_selected;
			}
			/// <summary>
			/// Selects getNamedVariableListAttributes and stores val for it. There is no null or
			/// duplicate check, and calling it again just replaces the stored request.
			/// </summary>
			public void selectGetNamedVariableListAttributes(GetNamedVariableListAttributes_Request val)
			{
				// Saves the request for this alternative. The previously selected alternative's
				// value is not touched here or later in this method.
				this.getNamedVariableListAttributes_ = val;
				// Raises this alternative's flag. The query method's result depends on this
				// assignment alone.
				this.getNamedVariableListAttributes_selected = true;
				// Lowers the other named flags so the choice points at one alternative. Example:
				// with defineNamedVariableList selected earlier, this call makes
				// isDefineNamedVariableListSelected() return false and
				// isGetNamedVariableListAttributesSelected() return true.
				this.status_selected = false;this.getNameList_selected = false;this.identify_selected = false;this.rename_selected = false;this.read_selected = false;this.write_selected = false;this.getVariableAccessAttributes_selected = false;this.defineNamedVariable_selected = false;this.defineScatteredAccess_selected = false;this.getScatteredAccessAttributes_selected = false;this.deleteVariableAccess_selected = false;this.defineNamedVariableList_selected = false;this.deleteNamedVariableList_selected = false;this.defineNamedType_selected = false;this.getNamedTypeAttributes_selected = false;this.deleteNamedType_selected = false;this.input_selected = false;this.output_selected = false;this.takeControl_selected = false;this.relinquishControl_selected = false;this.defineSemaphore_selected = false;this.deleteSemaphore_selected = false;this.reportSemaphoreStatus_selected = false;this.reportPoolSemaphoreStatus_selected = false;this.reportSemaphoreEntryStatus_selected = false;this.initiateDownloadSequence_selected = false;this.downloadSegment_selected = false;this.terminateDownloadSequence_selected = false;this.initiateUploadSequence_selected = false;this.uploadSegment_selected = false;this.terminateUploadSequence_selected = false;this.requestDomainDownload_selected = false;this.requestDomainUpload_selected = false;this.loadDomainContent_selected = false;this.storeDomainContent_selected = false;this.deleteDomain_selected = false;this.getDomainAttributes_selected = false;this.createProgramInvocation_selected = false;this.deleteProgramInvocation_selected = false;this.start_selected = false;this.stop_selected = false;this.resume_selected = false;this.reset_selected = false;this.kill_selected = false;this.getProgramInvocationAttributes_selected = false;this.obtainFile_selected = false;this.defineEventCondition_selected = false;this.deleteEventCondition_selected = false;this.getEventConditionAttributes_selected = false;this.reportEventConditionStatus_selected = false;this.alterEventConditionMonitoring_selected = false;this.triggerEvent_selected = false;this.defineEventAction_selected = false;this.deleteEventAction_selected = false;this.getEventActionAttributes_selected = false;this.reportEventActionStatus_selected = false;this.defineEventEnrollment_selected = false;this.deleteEventEnrollment_selected = false;this.alterEventEnrollment_selected = false;this.reportEventEnrollmentStatus_selected = false;this.getEventEnrollmentAttributes_selected = false;this.acknowledgeEventNotification_selected = false;this.getAlarmSummary_selected = false;this.getAlarmEnrollmentSummary_selected = false;this.readJournal_selected = false;this.writeJournal_selected = false;this.initializeJournal_selected = false;this.reportJournalStatus_selected = false;this.createJournal_selected = false;this.deleteJournal_selected = false;this.getCapabilityList_selected = false;this.fileOpen_selected = false;this.fileRead_selected = false;this.fileClose_selected = false;this.fileRename_selected = false;this.fileDelete_selected = false;this.fileDirectory_selected = false;this.additionalService_selected = false;this.getDataExchangeAttributes_selected = false;this.exchangeData_selected = false;this.defineAccessControlList_selected = false;this.getAccessControlListAttributes_selected = false;this.reportAccessControlledObjects_selected = false;this.deleteAccessControlList_selected = false;this.changeAccessControl_selected = false;
				
			}
		
		
		
			/// <summary>
			/// Reports whether deleteNamedVariableList is selected, reading the flag that its
			/// select method raises and the other select methods lower.
			/// </summary>
			public bool isDeleteNamedVariableListSelected()
			{
				// Only the flag is returned. A null deleteNamedVariableList_ can coexist with a
				// true result if null was passed to the select method.
				return this.deleteNamedVariableList_selected;
			}
			/// <summary>
			/// Makes deleteNamedVariableList the request's alternative through the shared
			/// store-raise-lower sequence. Nothing is validated and no exception is raised.
			/// </summary>
			public void selectDeleteNamedVariableList(DeleteNamedVariableList_Request val)
			{
				// Keeps the supplied request as this alternative's value, replacing any earlier
				// one.
				this.deleteNamedVariableList_ = val;
				// The true flag is what the query method and the other flags' clearing rely on to
				// identify the current choice.
				this.deleteNamedVariableList_selected = true;
				// Clears the other named flags, including the two other named-variable-list
				// alternatives. Example: selectGetNamedVariableListAttributes(p) then this call
				// leaves only deleteNamedVariableList raised among them, with
				// getNamedVariableListAttributes_ still holding p.
				this.status_selected = false;this.getNameList_selected = false;this.identify_selected = false;this.rename_selected = false;this.read_selected = false;this.write_selected = false;this.getVariableAccessAttributes_selected = false;this.defineNamedVariable_selected = false;this.defineScatteredAccess_selected = false;this.getScatteredAccessAttributes_selected = false;this.deleteVariableAccess_selected = false;this.defineNamedVariableList_selected = false;this.getNamedVariableListAttributes_selected = false;this.defineNamedType_selected = false;this.getNamedTypeAttributes_selected = false;this.deleteNamedType_selected = false;this.input_selected = false;this.output_selected = false;this.takeControl_selected = false;this.relinquishControl_selected = false;this.defineSemaphore_selected = false;this.deleteSemaphore_selected = false;this.reportSemaphoreStatus_selected = false;this.reportPoolSemaphoreStatus_selected = false;this.reportSemaphoreEntryStatus_selected = false;this.initiateDownloadSequence_selected = false;this.downloadSegment_selected = false;this.terminateDownloadSequence_selected = false;this.initiateUploadSequence_selected = false;this.uploadSegment_selected = false;this.terminateUploadSequence_selected = false;this.requestDomainDownload_selected = false;this.requestDomainUpload_selected = false;this.loadDomainContent_selected = false;this.storeDomainContent_selected = false;this.deleteDomain_selected = false;this.getDomainAttributes_selected = false;this.createProgramInvocation_selected = false;this.deleteProgramInvocation_selected = false;this.start_selected = false;this.stop_selected = false;this.resume_selected = false;this.reset_selected = false;this.kill_selected = false;this.getProgramInvocationAttributes_selected = false;this.obtainFile_selected = false;this.defineEventCondition_selected = false;this.deleteEventCondition_selected = false;this.getEventConditionAttributes_selected = false;this.reportEventConditionStatus_selected = false;this.alterEventConditionMonitoring_selected = false;this.triggerEvent_selected = false;this.defineEventAction_selected = false;this.deleteEventAction_selected = false;this.getEventActionAttributes_selected = false;this.reportEventActionStatus_selected = false;this.defineEventEnrollment_selected = false;this.deleteEventEnrollment_selected = false;this.alterEventEnrollment_selected = false;this.reportEventEnrollmentStatus_selected = false;this.getEventEnrollmentAttributes_selected = false;this.acknowledgeEventNotification_selected = false;this.getAlarmSummary_selected = false;this.getAlarmEnrollmentSummary_selected = false;this.readJournal_selected = false;this.writeJournal_selected = false;this.initializeJournal_selected = false;this.reportJournalStatus_selected = false;this.createJournal_selected = false;this.deleteJournal_selected = false;this.getCapabilityList_selected = false;this.fileOpen_selected = false;this.fileRead_selected = false;this.fileClose_selected = false;this.fileRename_selected = false;this.fileDelete_selected = false;this.fileDirectory_selected = false;this.additionalService_selected = false;this.getDataExchangeAttributes_selected = false;this.exchangeData_selected = false;this.defineAccessControlList_selected = false;this.getAccessControlListAttributes_selected = false;this.reportAccessControlledObjects_selected = false;this.deleteAccessControlList_selected = false;this.changeAccessControl_selected = false;
				
			}
		
		
		
			/// <summary>
			/// Tells whether defineNamedType is the current alternative of the choice.
			/// </summary>
			public bool isDefineNamedTypeSelected()
			{
				// Returns the flag without inspecting defineNamedType_. The result changes only
				// through select calls.
				return this.defineNamedType_selected;
			}
			/// <summary>
			/// Switches the choice to defineNamedType. Like every select method shown, it leaves
			/// the other alternatives' value fields alone and acts only on flags.
			/// </summary>
			public void selectDefineNamedType(DefineNamedType_Request val)
			{
				// Stores the request, overwriting any value this alternative held from an earlier
				// selection.
				this.defineNamedType_ = val;
				// Marks defineNamedType as chosen, so isDefineNamedTypeSelected returns true
				// afterwards.
				this.defineNamedType_selected = true;
				// Lowers the named competing flags, including getNamedTypeAttributes and
				// deleteNamedType, so the named-type alternatives displace one another. Example:
				// selectDeleteNamedType(d) then this call makes isDeleteNamedTypeSelected() false,
				// with deleteNamedType_ still referring to d.
				this.status_selected = false;this.getNameList_selected = false;this.identify_selected = false;this.rename_selected = false;this.read_selected = false;this.write_selected = false;this.getVariableAccessAttributes_selected = false;this.defineNamedVariable_selected = false;this.defineScatteredAccess_selected = false;this.getScatteredAccessAttributes_selected = false;this.deleteVariableAccess_selected = false;this.defineNamedVariableList_selected = false;this.getNamedVariableListAttributes_selected = false;this.deleteNamedVariableList_selected = false;this.getNamedTypeAttributes_selected = false;this.deleteNamedType_selected = false;this.input_selected = false;this.output_selected = false;this.takeControl_selected = false;this.relinquishControl_selected = false;this.defineSemaphore_selected = false;this.deleteSemaphore_selected = false;this.reportSemaphoreStatus_selected = false;this.reportPoolSemaphoreStatus_selected = false;this.reportSemaphoreEntryStatus_selected = false;this.initiateDownloadSequence_selected = false;this.downloadSegment_selected = false;this.terminateDownloadSequence_selected = false;this.initiateUploadSequence_selected = false;this.uploadSegment_selected = false;this.terminateUploadSequence_selected = false;this.requestDomainDownload_selected = false;this.requestDomainUpload_selected = false;this.loadDomainContent_selected = false;this.storeDomainContent_selected = false;this.deleteDomain_selected = false;this.getDomainAttributes_selected = false;this.createProgramInvocation_selected = false;this.deleteProgramInvocation_selected = false;this.start_selected = false;this.stop_selected = false;this.resume_selected = false;this.reset_selected = false;this.kill_selected = false;this.getProgramInvocationAttributes_selected = false;this.obtainFile_selected = false;this.defineEventCondition_selected = false;this.deleteEventCondition_selected = false;this.getEventConditionAttributes_selected = false;this.reportEventConditionStatus_selected = false;this.alterEventConditionMonitoring_selected = false;this.triggerEvent_selected = false;this.defineEventAction_selected = false;this.deleteEventAction_selected = false;this.getEventActionAttributes_selected = false;this.reportEventActionStatus_selected = false;this.defineEventEnrollment_selected = false;this.deleteEventEnrollment_selected = false;this.alterEventEnrollment_selected = false;this.reportEventEnrollmentStatus_selected = false;this.getEventEnrollmentAttributes_selected = false;this.acknowledgeEventNotification_selected = false;this.getAlarmSummary_selected = false;this.getAlarmEnrollmentSummary_selected = false;this.readJournal_selected = false;this.writeJournal_selected = false;this.initializeJournal_selected = false;this.reportJournalStatus_selected = false;this.createJournal_selected = false;this.deleteJournal_selected = false;this.getCapabilityList_selected = false;this.fileOpen_selected = false;this.fileRead_selected = false;this.fileClose_selected = false;this.fileRename_selected = false;this.fileDelete_selected = false;this.fileDirectory_selected = false;this.additionalService_selected = false;this.getDataExchangeAttributes_selected = false;this.exchangeData_selected = false;this.defineAccessControlList_selected = false;this.getAccessControlListAttributes_selected = false;this.reportAccessControlledObjects_selected = false;this.deleteAccessControlList_selected = false;this.changeAccessControl_selected = false;
				
			}
		
		
		
			/// <summary>
			/// Reports whether getNamedTypeAttributes is the active alternative, from the flag
			/// alone.
			/// </summary>
			public bool isGetNamedTypeAttributesSelected()
			{
				// A true result holds until some other select method lowers this flag. It does not
				// guarantee getNamedTypeAttributes_ is non-null.
				return this.getNamedTypeAttributes_selected;
			}
			/// <summary>
			/// Selects getNamedTypeAttributes and records val as its payload. Passing null is
			/// allowed and still counts as a selection.
			/// </summary>
			public void selectGetNamedTypeAttributes(GetNamedTypeAttributes_Request val)
			{
				// Replaces this alternative's stored request. Nothing else reads the old value
				// afterwards through this method.
				this.getNamedTypeAttributes_ = val;
				// Raises the flag reported by isGetNamedTypeAttributesSelected.
				this.getNamedTypeAttributes_selected = true;
				// Lowers the flags of the other named alternatives, defineNamedType and
				// deleteNamedType among them. Example: after selectDefineNamedType(t) and then
				// this call, isDefineNamedTypeSelected() is false and
				// isGetNamedTypeAttributesSelected() is true, while defineNamedType_ still holds
				// t.
				this.status_selected = false;this.getNameList_selected = false;this.identify_selected = false;this.rename_selected = false;this.read_selected = false;this.write_selected = false;this.getVariableAccessAttributes_selected = false;this.defineNamedVariable_selected = false;this.defineScatteredAccess_selected = false;this.getScatteredAccessAttributes_selected = false;this.deleteVariableAccess_selected = false;this.defineNamedVariableList_selected = false;this.getNamedVariableListAttributes_selected = false;this.deleteNamedVariableList_selected = false;this.defineNamedType_selected = false;this.deleteNamedType_selected = false;this.input_selected = false;this.output_selected = false;this.takeControl_selected = false;this.relinquishControl_selected = false;this.defineSemaphore_selected = false;this.deleteSemaphore_selected = false;this.reportSemaphoreStatus_selected = false;this.reportPoolSemaphoreStatus_selected = false;this.reportSemaphoreEntryStatus_selected = false;this.initiateDownloadSequence_selected = false;this.downloadSegment_selected = false;this.terminateDownloadSequence_selected = false;this.initiateUploadSequence_selected = false;this.uploadSegment_selected = false;this.terminateUploadSequence_selected = false;this.requestDomainDownload_selected = false;this.requestDomainUpload_selected = false;this.loadDomainContent_selected = false;this.storeDomainContent_selected = false;this.deleteDomain_selected = false;this.getDomainAttributes_selected = false;this.createProgramInvocation_selected = false;this.deleteProgramInvocation_selected = false;this.start_selected = false;this.stop_selected = false;this.resume_selected = false;this.reset_selected = false;this.kill_selected = false;this.getProgramInvocationAttributes_selected = false;this.obtainFile_selected = false;this.defineEventCondition_selected = false;this.deleteEventCondition_selected = false;this.getEventConditionAttributes_selected = false;this.reportEventConditionStatus_selected = false;this.alterEventConditionMonitoring_selected = false;this.triggerEvent_selected = false;this.defineEventAction_selected = false;this.deleteEventAction_selected = false;this.getEventActionAttributes_selected = false;this.reportEventActionStatus_selected = false;this.defineEventEnrollment_selected = false;this.deleteEventEnrollment_selected = false;this.alterEventEnrollment_selected = false;this.reportEventEnrollmentStatus_selected = false;this.getEventEnrollmentAttributes_selected = false;this.acknowledgeEventNotification_selected = false;this.getAlarmSummary_selected = false;this.getAlarmEnrollmentSummary_selected = false;this.readJournal_selected = false;this.writeJournal_selected = false;this.initializeJournal_selected = false;this.reportJournalStatus_selected = false;this.createJournal_selected = false;this.deleteJournal_selected = false;this.getCapabilityList_selected = false;this.fileOpen_selected = false;this.fileRead_selected = false;this.fileClose_selected = false;this.fileRename_selected = false;this.fileDelete_selected = false;this.fileDirectory_selected = false;this.additionalService_selected = false;this.getDataExchangeAttributes_selected = false;this.exchangeData_selected = false;this.defineAccessControlList_selected = false;this.getAccessControlListAttributes_selected = false;this.reportAccessControlledObjects_selected = false;this.deleteAccessControlList_selected = false;this.changeAccessControl_selected = false;
				
			}
		
		
		
			/// <summary>
			/// Tells whether deleteNamedType is the chosen alternative, using the flag kept by the
			/// select methods.
			/// </summary>
			public bool isDeleteNamedTypeSelected()
			{
				// Returns the flag only. A selection made with a null request still yields true.
				return this.deleteNamedType_selected;
			}
			/// <summary>
			/// Makes deleteNamedType the alternative of this request with the same store, raise and
			/// lower sequence. The argument is not checked.
			/// </summary>
			public void selectDeleteNamedType(DeleteNamedType_Request val)
			{
				// Keeps the given request as this alternative's value, discarding any earlier one
				// held in the same field.
				this.deleteNamedType_ = val;
				// Sets the flag that marks deleteNamedType as selected for later queries.
				this.deleteNamedType_selected = true;
				// Clears the other named flags so only deleteNamedType remains raised among them.
				// Example: selectGetNamedTypeAttributes(g) then this call leaves
				// getNamedTypeAttributes_selected false while getNamedTypeAttributes_ still refers
				// to g.
				this.status_selected = false;this.getNameList_selected = false;this.identify_selected = false;this.rename_selected = false;this.read_selected = false;this.write_selected = false;this.getVariableAccessAttributes_selected = false;this.defineNamedVariable_selected = false;this.defineScatteredAccess_selected = false;this.getScatteredAccessAttributes_selected = false;this.deleteVariableAccess_selected = false;this.defineNamedVariableList_selected = false;this.getNamedVariableListAttributes_selected = false;this.deleteNamedVariableList_selected = false;this.defineNamedType_selected = false;this.getNamedTypeAttributes_selected = false;this.input_selected = false;this.output_selected = false;this.takeControl_selected = false;this.relinquishControl_selected = false;this.defineSemaphore_selected = false;this.deleteSemaphore_selected = false;this.reportSemaphoreStatus_selected = false;this.reportPoolSemaphoreStatus_selected = false;this.reportSemaphoreEntryStatus_selected = false;this.initiateDownloadSequence_selected = false;this.downloadSegment_selected = false;this.terminateDownloadSequence_selected = false;this.initiateUploadSequence_selected = false;this.uploadSegment_selected = false;this.terminateUploadSequence_selected = false;this.requestDomainDownload_selected = false;this.requestDomainUpload_selected = false;this.loadDomainContent_selected = false;this.storeDomainContent_selected = false;this.deleteDomain_selected = false;this.getDomainAttributes_selected = false;this.createProgramInvocation_selected = false;this.deleteProgramInvocation_selected = false;this.start_selected = false;this.stop_selected = false;this.resume_selected = false;this.reset_selected = false;this.kill_selected = false;this.getProgramInvocationAttributes_selected = false;this.obtainFile_selected = false;this.defineEventCondition_selected = false;this.deleteEventCondition_selected = false;this.getEventConditionAttributes_selected = false;this.reportEventConditionStatus_selected = false;this.alterEventConditionMonitoring_selected = false;this.triggerEvent_selected = false;this.defineEventAction_selected = false;this.deleteEventAction_selected = false;this.getEventActionAttributes_selected = false;this.reportEventActionStatus_selected = false;this.defineEventEnrollment_selected = false;this.deleteEventEnrollment_selected = false;this.alterEventEnrollment_selected = false;this.reportEventEnrollmentStatus_selected = false;this.getEventEnrollmentAttributes_selected = false;this.acknowledgeEventNotification_selected = false;this.getAlarmSummary_selected = false;this.getAlarmEnrollmentSummary_selected = false;this.readJournal_selected = false;this.writeJournal_selected = false;this.initializeJournal_selected = false;this.reportJournalStatus_selected = false;this.createJournal_selected = false;this.deleteJournal_selected = false;this.getCapabilityList_selected = false;this.fileOpen_selected = false;this.fileRead_selected = false;this.fileClose_selected = false;this.fileRename_selected = false;this.fileDelete_selected = false;this.fileDirectory_selected = false;this.additionalService_selected = false;this.getDataExchangeAttributes_selected = false;this.exchangeData_selected = false;this.defineAccessControlList_selected = false;this.getAccessControlListAttributes_selected = false;this.reportAccessControlledObjects_selected = false;this.deleteAccessControlList_selected = false;this.changeAccessControl_selected = false;
				
			}
		
		
		
			/// <summary>
			/// Reports whether input is the current alternative. The flag is lowered by each select
			/// method shown here, so any of them turns this result false.
			/// </summary>
			public bool isInputSelected()
			{
				// Returns the input flag as it stands. It is one of the flags every shown select
				// method lowers, and this method does not look at a value field.
				return this.input_selected;
			}
		
	}
}

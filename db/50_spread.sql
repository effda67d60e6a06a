-- Spread account mapping (management/SpreadAccountMapping.aspx): a customer mapped to a linked
-- account within one segment (usersegid), the procedure that adds or edits a mapping, seed rows.
create table Master_SpreadAccounts (
    SpreadAccount_ID serial primary key,
    SpreadAccount_CustomerID varchar(20) not null,
    SpreadAccount_LinkedAccount varchar(20) not null,
    SpreadAccount_Status varchar(5),
    SpreadAccount_SegmentID int not null,
    SpreadAccount_CreateUser int, SpreadAccount_CreateDateTime timestamp,
    SpreadAccount_ModifyUser int, SpreadAccount_ModifyDateTime timestamp);

-- AddEdit 'add' inserts a mapping, 'edit' changes mapping SpreadAccId. Return status: 2 saved,
-- 1 the segment already has this customer with this linked account, 3 the customer or the linked
-- account already has another mapping in the segment, 0 the mapping to edit does not exist.
create function Insert_SpreadAccountMapping(CustomerId varchar, LinkedAccId varchar, Status varchar, SegmentId int,
    AddEdit varchar, CreateUser int, SpreadAccId int default null) returns integer language plpgsql as $$
begin
    if exists (select 1 from Master_SpreadAccounts where SpreadAccount_SegmentID = SegmentId
               and SpreadAccount_CustomerID = CustomerId and SpreadAccount_LinkedAccount = LinkedAccId
               and SpreadAccount_ID is distinct from SpreadAccId) then
        return 1;
    end if;
    if exists (select 1 from Master_SpreadAccounts where SpreadAccount_SegmentID = SegmentId
               and (SpreadAccount_CustomerID = CustomerId or SpreadAccount_LinkedAccount = LinkedAccId)
               and SpreadAccount_ID is distinct from SpreadAccId) then
        return 3;
    end if;
    if lower(AddEdit) = 'edit' then
        update Master_SpreadAccounts set SpreadAccount_CustomerID = CustomerId, SpreadAccount_LinkedAccount = LinkedAccId,
            SpreadAccount_Status = Status, SpreadAccount_ModifyUser = CreateUser, SpreadAccount_ModifyDateTime = localtimestamp
        where SpreadAccount_ID = SpreadAccId and SpreadAccount_SegmentID = SegmentId;
        if not found then
            return 0;
        end if;
    else
        insert into Master_SpreadAccounts (SpreadAccount_CustomerID, SpreadAccount_LinkedAccount, SpreadAccount_Status,
            SpreadAccount_SegmentID, SpreadAccount_CreateUser, SpreadAccount_CreateDateTime)
        values (CustomerId, LinkedAccId, Status, SegmentId, CreateUser, localtimestamp);
    end if;
    return 2;
end $$;

insert into tbl_master_contact values
    ('CLS0000101', 'Deepa', '', 'Iyer', 'SPR101', 1), ('CLS0000102', 'Esha', '', 'Nair', 'SPR102', 2),
    ('CLS0000103', 'Farhan', '', 'Ali', 'SPR103', 1), ('CLS0000104', 'Gopal', 'R', 'Menon', 'SPR104', 2),
    ('CLS0000105', 'Hema', '', 'Joshi', 'SPR105', 1), ('CLS0000106', 'Irfan', '', 'Khan', 'SPR106', 2),
    ('CLS0000107', 'Jaya', '', 'Pillai', 'SPR107', 1), ('CLS0000108', 'Kiran', '', 'Bose', 'SPR108', 2),
    ('CLS0000109', 'Lata', '', 'Sen', 'SPR109', 1), ('CLS0000110', 'Mohan', '', 'Varma', 'SPR110', 2),
    ('CLS0000111', 'Nisha', '', 'Gupta', 'SPR111', 1), ('CLS0000112', 'Omkar', '', 'Patil', 'SPR112', 2);

-- Segment 2 (the demo user's usersegid) and segment 1.
insert into Master_SpreadAccounts (SpreadAccount_CustomerID, SpreadAccount_LinkedAccount, SpreadAccount_Status,
    SpreadAccount_SegmentID, SpreadAccount_CreateUser, SpreadAccount_CreateDateTime) values
    ('CLS0000101', 'CLS0000102', 'A', 2, 1, '2026-12-01 10:00'),
    ('CLS0000103', 'CLS0000104', 'I', 2, 1, '2026-12-02 10:00'),
    ('CLS0000105', 'CLS0000106', 'A', 2, 1, '2026-12-03 10:00'),
    ('CLS0000107', 'CLS0000108', 'A', 1, 1, '2026-12-04 10:00');

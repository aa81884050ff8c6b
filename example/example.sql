-- Example rows for the example site; runs after src/schema.sql.
create table person (
	id int not null primary key,
	name nvarchar(20),
	city nvarchar(10),
	birthday datetime,
	active bit
);

insert into person (id, name, city, birthday, active) values (1, 'Ann', '010', '1990-05-01 00:00:00', 1);
insert into person (id, name, city, birthday, active) values (2, 'Bob', '021', '1985-11-20 00:00:00', 0);
insert into person (id, name, city, birthday, active) values (3, 'Cid', '010', null, 0);

insert into d_infotype (infotype, typename) values ('1', 'News');
